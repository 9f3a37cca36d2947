/*
 * Describes a planned operation: a date, a resource id, an operation type id, lists of origin and
 * destination ids, notes and a status text. Each setter raises a change notification using nameof.
 * Validation defers to the base class.
 */
using Rendara.StandardEntities;
using System;
using System.Collections.Generic;

namespace BravoVia.Model.EntidadesQuatera.OperacionesPlanificadas
{
    public class OperacionPlanificadaEntity : SearcherEntidad
    {
        /// <summary>
        /// Not nullable, so a new instance holds DateTime.MinValue until a date is assigned.
        /// </summary>
        private DateTime _fecha;
        private int _idRecurso;
        private int _idTipoOperacion;
        /// <summary>
        /// Plain List&lt;int&gt; fields that are null until set; adding ids to an existing list
        /// raises no notification.
        /// </summary>
        private List<int> _origenes;
        private List<int> _destinos;
        private string _observaciones;
        private string _estado;

        public DateTime Fecha
        {
            get => _fecha;
            set
            {
                _fecha = value;
                OnPropertyChanged(nameof(Fecha));
            }
        }

        public int IdRecurso
        {
            get => _idRecurso;
            set
            {
                _idRecurso = value;
                OnPropertyChanged(nameof(IdRecurso));
            }
        }

        public int IdTipoOperacion
        {
            get => _idTipoOperacion;
            set
            {
                _idTipoOperacion = value;
                OnPropertyChanged(nameof(IdTipoOperacion));
            }
        }

        /// <summary>
        /// The notification fires only when a whole new list is assigned, not when the current one
        /// changes.
        /// </summary>
        public List<int> Origenes
        {
            get => _origenes;
            set
            {
                _origenes = value;
                OnPropertyChanged(nameof(Origenes));
            }
        }

        public List<int> Destinos
        {
            get => _destinos;
            set
            {
                _destinos = value;
                OnPropertyChanged(nameof(Destinos));
            }
        }

        public string Observaciones
        {
            get => _observaciones;
            set
            {
                _observaciones = value;
                OnPropertyChanged(nameof(Observaciones));
            }
        }

        public string Estado
        {
            get => _estado;
            set
            {
                _estado = value;
                OnPropertyChanged(nameof(Estado));
            }
        }

        public override string DisplayValue => Id.ToString();

        /// <summary>
        /// Adds no rules to the base class validation.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            return base.ValidateEntity();
        }
    }
}
