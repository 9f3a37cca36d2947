/*
 * Holds an agricultural product: its name, code, description, whether it is discontinued or
 * packageable, and its vintage, color and variety. It also keeps its designation of origin and its
 * geographic indication, each as a name plus a nullable id. Each setter stores its value and
 * raises a change notification named by a string literal. DisplayValue shows the name.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Productos
{
    public class ProductoAgricolaEntity : SearcherEntidad
    {
        private bool _envasable;
        /// <summary>
        /// A nullable short, so null means no vintage, and any value from -32768 to 32767 is
        /// accepted without checks.
        /// </summary>
        private short? _aniada;
        private string _color;
        private string _variedad;
        /// <summary>
        /// The nullable ids use null for "not assigned", as distinct from a stored 0.
        /// </summary>
        private int? _idTipoAgricola;
        private string _denominacionOrigen;
        private string _indicacionGeografica;
        private int? _idIndicacionGeografica;
        private int? _idDenominacionOrigen;
        private int? _idVariedad;
        private int _idProductoServicio;
        private string _nombre;
        private string _codigo;
        private string _descripcion;
        private bool _descatalogado;

        public bool Envasable
        {
            get => _envasable;
            set
            {
                _envasable = value; OnPropertyChanged("Envasable");
            }
        }

        public short? Aniada
        {
            get => _aniada;
            set
            {
                _aniada = value; OnPropertyChanged("Aniada");
            }
        }
        public string Color
        {
            get => _color;
            set
            {
                _color = value; OnPropertyChanged("Color");
            }
        }

        /// <summary>
        /// The name fields for variety, designation of origin and geographic indication are set
        /// apart from their ids further down; changing one leaves its partner unchanged.
        /// </summary>
        public string Variedad
        {
            get => _variedad;
            set
            {
                _variedad = value; OnPropertyChanged("Variedad");
            }
        }

        public string DenominacionOrigen
        {
            get => _denominacionOrigen;
            set
            {
                _denominacionOrigen = value; OnPropertyChanged("DenominacionOrigen");
            }
        }
        public string IndicacionGeografica
        {
            get => _indicacionGeografica;
            set
            {
                _indicacionGeografica = value; OnPropertyChanged("IndicacionGeografica");
            }
        }

        /// <summary>
        /// A non-nullable id that stays 0 until a value is set.
        /// </summary>
        public int IdProductoServicio
        {
            get => _idProductoServicio;
            set
            {
                _idProductoServicio = value; OnPropertyChanged("IdProductoServicio");
            }
        }

        public string Nombre
        {
            get => _nombre;
            set
            {
                _nombre = value; OnPropertyChanged("Nombre");
            }
        }

        public string Descripcion
        {
            get => _descripcion;
            set
            {
                _descripcion = value; OnPropertyChanged("Descripcion");
            }
        }

        public string Codigo
        {
            get => _codigo;
            set
            {
                _codigo = value; OnPropertyChanged("Codigo");
            }
        }

        public bool Descatalogado
        {
            get => _descatalogado;
            set
            {
                _descatalogado = value; OnPropertyChanged("Descatalogado");
            }
        }

        public int? IdIndicacionGeografica
        {
            get => _idIndicacionGeografica;
            set
            {
                _idIndicacionGeografica = value; OnPropertyChanged("IdIndicacionGeografica");
            }
        }

        public int? IdDenominacionOrigen
        {
            get => _idDenominacionOrigen;
            set
            {
                _idDenominacionOrigen = value; OnPropertyChanged("IdDenominacionOrigen");
            }
        }
        public int? IdVariedad
        {
            get => _idVariedad;
            set
            {
                _idVariedad = value; OnPropertyChanged("IdVariedad");
            }
        }
        public int? IdTipoAgricola
        {
            get => _idTipoAgricola;
            set
            {
                _idTipoAgricola = value; OnPropertyChanged("IdTipoAgricola");
            }
        }

        /// <summary>
        /// Returns the product name; because ToString is called on Nombre, a product whose name is
        /// null throws NullReferenceException when shown.
        /// </summary>
        public override string DisplayValue
        {
            get
            {
                return Nombre.ToString();
            }

        }
    }
}
