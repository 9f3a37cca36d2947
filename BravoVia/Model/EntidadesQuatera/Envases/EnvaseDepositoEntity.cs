/*
 * Holds the data of one container or tank as a bindable entity: its type and group keys, its name
 * and code, its capacity and fill limits, its area and section placement, and the product, lot and
 * quantity it holds now. Every settable property stores its value and then calls OnPropertyChanged
 * with its own name, so bound views can follow edits. Two members compute their text instead of
 * returning a field: NombreCodigo and DisplayValue.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Envases
{
    public class EnvaseDepositoEntity : SearcherEntidad
    {
        #region Variables
        /// <summary>
        /// The type and group keys are nullable, so an entity can exist with neither chosen. IdArea
        /// and IdSeccion below are plain ints and read 0 until they are set.
        /// </summary>
        private int? _idTipoEnvase;
        private int? _idGrupoEnvase;
        private string _nombre;
        private string _nombreCodigo;
        private string _descripcion;
        /// <summary>
        /// The two litre amounts and CantidadActual are nullable decimals, which keeps a blank
        /// amount apart from zero. All three are stored exactly as given.
        /// </summary>
        private decimal? _litrosCapacidad;
        private decimal? _litrosMaximoLlenado;
        private int _idArea;
        private int _idSeccion;
        private string _codigo;
        private string _codFormaEnvase;
        private string _nombreAreaLocalizacionSeccion;
        private string _producto;
        private string _codigoProducto;
        private string _numeroLote;
        private decimal? _cantidadActual;
        private string _colorProducto;
        #endregion Variables

        #region Propiedades públicas

        public string NombreCodigo
        {
            // Built on every read from Nombre and Codigo joined by a spaced hyphen, so "Tanque 3"
            // and "T03" give "Tanque 3 - T03". A null part concatenates as an empty string, so a
            // null name with code "T03" gives " - T03".
            get { return (_nombre + " - " + _codigo); }
            set { _nombreCodigo = value; OnPropertyChanged("NombreCodigo"); }
        }
        public int? IdTipoEnvase
        {
            get { return _idTipoEnvase; }
            set { _idTipoEnvase = value; OnPropertyChanged("IdTipoEnvase"); }
        }
        public int? IdGrupoEnvase
        {
            get { return _idGrupoEnvase; }
            set { _idGrupoEnvase = value; OnPropertyChanged("IdGrupoEnvase"); }
        }
        public string Nombre
        {
            get { return _nombre; }
            set { _nombre = value; OnPropertyChanged("Nombre"); }
        }
        public string Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; OnPropertyChanged("Descripcion"); }
        }

        public decimal? LitrosCapacidad
        {
            get { return _litrosCapacidad; }
            set { _litrosCapacidad = value; OnPropertyChanged("LitrosCapacidad"); }
        }

        public decimal? LitrosMaximoLlenado
        {
            get { return _litrosMaximoLlenado; }
            set { _litrosMaximoLlenado = value; OnPropertyChanged("LitrosMaximoLlenado"); }
        }

        public decimal? CantidadActual
        {
            get { return _cantidadActual; }
            set { _cantidadActual = value; OnPropertyChanged("CantidadActual"); }
        }
        public int IdArea
        {
            get { return _idArea; }
            set { _idArea = value; OnPropertyChanged("IdArea"); }
        }

        public int IdSeccion
        {
            get { return _idSeccion; }
            set { _idSeccion = value; OnPropertyChanged("IdSeccion"); }
        }

        public string CodFormaEnvase
        {
            get { return _codFormaEnvase; }
            set { _codFormaEnvase = value; OnPropertyChanged("CodFormaEnvase"); }
        }

        public string Codigo
        {
            get { return _codigo; }
            set { _codigo = value; OnPropertyChanged("Codigo"); }
        }

        public string NombreAreaLocalizacionSeccion
        {
            get { return _nombreAreaLocalizacionSeccion; }
            set { _nombreAreaLocalizacionSeccion = value; OnPropertyChanged("NombreAreaLocalizacionSeccion"); }
        }

        public string Producto
        {
            get { return _producto; }
            set { _producto = value; OnPropertyChanged("Producto"); }
        }
        public string ColorProducto
        {
            get { return _colorProducto; }
            set { _colorProducto = value; OnPropertyChanged("ColorProducto"); }
        }
        
        public string CodigoProducto
        {
            get { return _codigoProducto; }
            set { _codigoProducto = value; OnPropertyChanged("CodigoProducto"); }
        }

        public string NumeroLote
        {
            get { return _numeroLote; }
            set { _numeroLote = value; OnPropertyChanged("NumeroLote"); }
        }

        public override string DisplayValue
        {
            // Shows the base Id as text, not the name, so a container with Id 42 displays as "42".
            get { return Id.ToString(); }
        }
        #endregion Propiedades públicas
    }
}
