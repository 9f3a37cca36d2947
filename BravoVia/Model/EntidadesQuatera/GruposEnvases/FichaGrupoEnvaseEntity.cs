/*
 * Holds the detail sheet of one container group: its name, code, product and percentage, current
 * lot, quantities, and collections of analytics, operations and containers. Each setter stores its
 * value and raises a change notification named by a string literal. There is no constructor, so
 * the three collections stay null until a caller assigns them.
 */
using System;
using System.Collections.ObjectModel;
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Model.EntidadesQuatera.Envases;
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.GruposEnvases
{
    public class FichaGrupoEnvaseEntity : SearcherEntidad
    {
        private string _nombre;
        private string _codigoGrupoEnvase;
        private string _descripcion;
        private DateTime? _fechaInicio;
        private int? _idSeccion;
        private string _producto;
        private int _porcientoProducto;
        private string _loteActual;
        private decimal _cantidadContenida;
        private decimal _litrosCapacidad;
        private decimal _litrosMaximoLlenado;

        /// <summary>
        /// Null on a new instance, because no constructor creates them, so code that reads these
        /// collections must allow for null.
        /// </summary>
        private ObservableCollection<AnaliticaValorEntity> _analiticas;
        private ObservableCollection<OperacionEntity> _operaciones;
        private ObservableCollection<EnvasesEntity> _envases;

        /// <summary>
        /// Kept apart from the base class Id; DisplayValue below reads Id, not this field.
        /// </summary>
        private int _idGrupoEnvase;

        public int? IdSeccion
        {
            get => _idSeccion;
            set
            {
                _idSeccion = value;
                // The notification names are string literals, so a renamed property must also have
                // its literal changed, or bindings will listen for the old name.
                OnPropertyChanged("IdSeccion");
            }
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

        public string CodigoGrupoEnvase
        {
            get => _codigoGrupoEnvase;
            set
            {
                _codigoGrupoEnvase = value;
                OnPropertyChanged("CodigoGrupoEnvase");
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

        public DateTime? FechaInicio
        {
            get => _fechaInicio;
            set
            {
                _fechaInicio = value;
                OnPropertyChanged("FechaInicio");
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


        /// <summary>
        /// Holds an int with no range check; a value such as 150 or -5 is stored as given.
        /// </summary>
        public int PorcientoProducto
        {
            get => _porcientoProducto;
            set
            {
                _porcientoProducto = value;
                OnPropertyChanged("PorcientoProducto");
            }
        }


        public string LoteActual
        {
            get => _loteActual;
            set
            {
                _loteActual = value;
                OnPropertyChanged("LoteActual");
            }
        }


        /// <summary>
        /// The three decimal quantities are set independently, and nothing here keeps the contained
        /// amount within the capacity or the maximum fill.
        /// </summary>
        public decimal CantidadContenida
        {
            get => _cantidadContenida;
            set
            {
                _cantidadContenida = value;
                OnPropertyChanged("CantidadContenida");
            }
        }


        public decimal LitrosCapacidad
        {
            get => _litrosCapacidad;
            set
            {
                _litrosCapacidad = value;
                OnPropertyChanged("LitrosCapacidad");
            }
        }

        public decimal LitrosMaximoLlenado
        {
            get => _litrosMaximoLlenado;
            set
            {
                _litrosMaximoLlenado = value;
                OnPropertyChanged("LitrosMaximoLlenado");
            }
        }

        /// <summary>
        /// The setter announces only a new collection reference; items added to or removed from the
        /// same collection are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<AnaliticaValorEntity> Analiticas
        {
            get => _analiticas;
            set
            {
                _analiticas = value;
                OnPropertyChanged("Analiticas");
            }
        }

        public ObservableCollection<OperacionEntity> Operaciones
        {
            get => _operaciones;
            set
            {
                _operaciones = value;
                OnPropertyChanged("Operaciones");
            }
        }

        public ObservableCollection<EnvasesEntity> Envases
        {
            get => _envases;
            set
            {
                _envases = value;
                OnPropertyChanged("Envases");
            }
        }

        public int IdGrupoEnvase
        {
            get => _idGrupoEnvase;
            set
            {
                _idGrupoEnvase = value;
                OnPropertyChanged("IdGrupoEnvase");
            }
        }

        /// <summary>
        /// Shows the numeric Id from the base class as text, for example 42 becomes "42".
        /// </summary>
        public override string DisplayValue => Id.ToString();
    }
}
