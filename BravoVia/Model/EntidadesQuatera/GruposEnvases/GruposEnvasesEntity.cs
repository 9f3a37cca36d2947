/*
 * Holds one container group as a searchable entity: its name, code, container form, section,
 * quantities, product and lot data, plus the containers it holds. The constructor starts the
 * container collection empty, and every setter raises a change notification. ValidateEntity
 * returns a message for each of the three required text fields that is missing.
 */
using Rendara.StandardEntities;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BravoVia.Model.EntidadesQuatera.GruposEnvases
{
    public class GruposEnvasesEntity : SearcherEntidad
    {
        private string _nombre;
        private string _descripcion;
        private string _codigo;
        private string _codFormaEnvase;
        private int? _idSeccion;
        private DateTime? _fechaUltimaModificacion;
        private string _nombreCodigo;
        private decimal? _litrosMaximoLlenado;
        private decimal? _cantidadActual;
        private decimal? _litrosCapacidad;
        private string _producto;
        private string _codigoProducto;
        private string _numeroLote;
        private string _colorProducto;
        private ObservableCollection<EnvasesEntity> _envases;
        /// <summary>
        /// The getter ignores _nombreCodigo and joins the current name and code, so Nombre "Tank"
        /// with Codigo "T1" gives "Tank - T1". A null part joins as empty, so a null name with code
        /// "T1" gives " - T1". The Nombre and Codigo setters do not raise a change for this
        /// property.
        /// </summary>
        public string NombreCodigo { get { return _nombre + " - " + _codigo; } set { _nombreCodigo = value; OnPropertyChanged("NombreCodigo"); } }

        public GruposEnvasesEntity()
        {
            // Starts Envases as an empty collection, so callers can add containers without a null
            // check until the property is replaced.
            _envases = new ObservableCollection<EnvasesEntity>();
        }
        public string Nombre
        {
            get => _nombre;
            set
            {
                _nombre = value;
                OnPropertyChanged("Nombre");
            }
        }

        public string ColorProducto
        {
            get => _colorProducto;
            set
            {
                _colorProducto = value;
                OnPropertyChanged("ColorProducto");
            }
        }
        public int? IdSeccion
        {
            get => _idSeccion;
            set
            {
                _idSeccion = value;
                OnPropertyChanged("IdSeccion");
            }
        }
        public string Descripcion
        {
            get => _descripcion;
            set
            {
                _descripcion = value;
                OnPropertyChanged("Descripcion");
            }
        }

        public string Codigo
        {
            get => _codigo;
            set
            {
                _codigo = value;
                OnPropertyChanged("Codigo");
            }
        }
        public string CodFormaEnvase
        {
            get => _codFormaEnvase;
            set
            {
                _codFormaEnvase = value;
                OnPropertyChanged("CodFormaEnvase");
            }
        }

        public DateTime? FechaUltimaModificacion
        {
            get => _fechaUltimaModificacion;
            set
            {
                _fechaUltimaModificacion = value;
                OnPropertyChanged("FechaUltimaModificacion");
            }
        }

        /// <summary>
        /// The setter accepts any reference, including null, and announces only that the collection
        /// was swapped.
        /// </summary>
        public ObservableCollection<EnvasesEntity> Envases
        {
            get => _envases;
            set
            {
                _envases = value;
                OnPropertyChanged("Envases");
            }
        }

        /// <summary>
        /// The quantities are nullable, so null means no value, as opposed to a stored zero.
        /// </summary>
        public decimal? LitrosMaximoLlenado
        {
            get => _litrosMaximoLlenado;
            set
            {
                _litrosMaximoLlenado = value;
                OnPropertyChanged("LitrosMaximoLlenado");
            }
        }
        public decimal? CantidadActual
        {
            get => _cantidadActual;
            set
            {
                _cantidadActual = value;
                OnPropertyChanged("CantidadActual");
            }
        }
        public decimal? LitrosCapacidad
        {
            get => _litrosCapacidad;
            set
            {
                _litrosCapacidad = value;
                OnPropertyChanged("LitrosCapacidad");
            }
        }
        public string Producto
        {
            get => _producto;
            set
            {
                _producto = value;
                OnPropertyChanged("Producto");
            }
        }

        public string CodigoProducto
        {
            get => _codigoProducto;
            set
            {
                _codigoProducto = value;
                OnPropertyChanged("CodigoProducto");
            }
        }

        public string NumeroLote
        {
            get => _numeroLote;
            set
            {
                _numeroLote = value;
                OnPropertyChanged("NumeroLote");
            }
        }

        public override string DisplayValue => Id.ToString();

        /// <summary>
        /// Lazy iterator: the checks run only as the caller enumerates. Each check is independent,
        /// so zero to three messages come back, in the order name, code, container form. It does
        /// not call base.ValidateEntity.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {

            // Null, empty and whitespace-only text all count as missing, so a name of "   " with a
            // valid code and a null form yields two messages.
            if (string.IsNullOrWhiteSpace(Nombre))
            {
                yield return AppResource.GruposEnvases_DebeEspecificarNombre;
            }

            if (string.IsNullOrWhiteSpace(Codigo))
            {
                yield return AppResource.GruposEnvases_DebeEspecificarCodigo;
            }

            if (string.IsNullOrWhiteSpace(CodFormaEnvase))
            {
                yield return AppResource.GruposEnvases_DebeEspecificarFormaEnvase;
            }

        }


    }

}
