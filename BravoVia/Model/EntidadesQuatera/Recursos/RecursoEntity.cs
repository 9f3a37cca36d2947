/*
 * Holds a resource on top of SearcherEntidad: name, description, unit of measure id and name, unit
 * cost, type id, a proportional-cost flag and an optional person. Setters notify their own
 * property, and some also notify the read-only summary strings built from those fields. Those
 * summary strings are recomputed on every read and have no backing field, so the extra
 * notifications are the only way views learn they changed. ValidateEntity reports a missing name
 * or unit as user-facing messages.
 */
using Rendara.StandardEntities;
using Newtonsoft.Json;
using BravoVia.Resources;
using System;
using System.Collections.Generic;

namespace BravoVia.Model.EntidadesQuatera.Recursos
{
    public class RecursoEntity : SearcherEntidad
    {
        #region Propiedades privadas
        private string _nombre;
        private string _descripcion;
        private int _idUndMedida;
        private string _undMedidaNombre;
        /// <summary>
        /// Non-nullable decimal, so 0 is both the default and a valid cost.
        /// </summary>
        private decimal _costeUnd;
        private int _idTipoRecurso;
        private bool _costeProporcional;
        /// <summary>
        /// Optional person link. PersonaNombre is set separately, and nothing here keeps the two in
        /// step.
        /// </summary>
        private int? _idPersona;
        private string _personaNombre;

        #endregion

        #region Constructor
        public RecursoEntity() : base()
        { }

        #endregion

        #region Propiedades públicas
        public string Nombre
        {
            get
            {
                return _nombre;
            }

            set
            {
                _nombre = value;
                OnPropertyChanged("Nombre");
                // RecursoNombreString is built from _nombre, so it has to be re-announced whenever
                // the name changes.
                OnPropertyChanged("RecursoNombreString");
            }
        }

        public string Descripcion
        {
            get
            {
                return _descripcion;
            }

            set
            {
                _descripcion = value;
                OnPropertyChanged("Descripcion");
            }
        }

        public int IdUndMedida
        {
            get
            {
                return _idUndMedida;
            }

            set
            {
                _idUndMedida = value;
                OnPropertyChanged("IdUndMedida");
            }
        }

        public string UndMedidaNombre
        {
            get
            {
                return _undMedidaNombre;
            }

            set
            {
                _undMedidaNombre = value;
                OnPropertyChanged("UndMedidaNombre");
                // Re-announces the summary strings so bound views re-read them after the unit name
                // changes.
                OnPropertyChanged("CantidadString");
                OnPropertyChanged("CosteUnidadString");
            }
        }

        public decimal CosteUnd
        {
            get
            {
                return _costeUnd;
            }

            set
            {
                _costeUnd = value;
                // A cost change alters both summary strings that show the cost, so both are
                // re-announced.
                OnPropertyChanged("CosteUnd");
                OnPropertyChanged("CantidadString");
                OnPropertyChanged("CosteUnidadString");
            }
        }

        public int IdTipoRecurso
        {
            get
            {
                return _idTipoRecurso;
            }

            set
            {
                _idTipoRecurso = value;
                OnPropertyChanged("IdTipoRecurso");
            }
        }

        public bool CosteProporcional
        {
            get
            {
                return _costeProporcional;
            }

            set
            {
                _costeProporcional = value;
                OnPropertyChanged("CosteProporcional");
            }
        }

        public int? IdPersona
        {
            get
            {
                return _idPersona;
            }

            set
            {
                _idPersona = value;
                OnPropertyChanged("IdPersona");
            }
        }

        public string PersonaNombre
        {
            get
            {
                return _personaNombre;
            }

            set
            {
                _personaNombre = value;
                OnPropertyChanged("PersonaNombre");
            }
        }

        public override string DisplayValue
        {
            get { return Nombre; }
        }

        /// <summary>
        /// A lazy iterator: the checks run only as the result is enumerated, and every failed rule
        /// yields its own message. For example, Nombre "  " with IdUndMedida 0 yields two messages,
        /// while an empty sequence means the entity passed.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            if ((string.IsNullOrWhiteSpace(Nombre)))
                yield return AppResource.Recursos_DebeEspecificarNombre;

            // 0 is the int default, so it is treated as no unit chosen.
            if(IdUndMedida == 0)
                yield return AppResource.Recursos_DebeEspecificarUnidadMedida;
           
           
        }

        #endregion

        #region Campos Sumarizados
        public string CantidadString
        {
            get
            {
                // Formats the label, the unit name and the cost, for example "<label> kg 2.50".
                // The decimal uses the current culture's separator, and a null unit name becomes
                // an empty string between spaces.
                return String.Format("{0} {1} {2}", AppResource.CantidadUnidad, _undMedidaNombre, _costeUnd);
            }
        }

        public string RecursoNombreString
        {
            get
            {
                // A null _nombre formats as empty, leaving just the label and a trailing space.
                return String.Format("{0} {1}", AppResource.RecursoNombre, _nombre);
            }
        }

        public string CosteUnidadString
        {
            get
            {
                // Reads the cost through the property, which returns the same value as _costeUnd.
                return String.Format("{0} {1}", AppResource.CosteUnidad, CosteUnd);
            }
        }

        #endregion
    }
}
