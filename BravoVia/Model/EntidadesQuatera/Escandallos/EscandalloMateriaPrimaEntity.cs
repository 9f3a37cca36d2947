/*
 * Holds one raw-material line of an escandallo: the parent and product keys, the product name, the
 * units, the cost type and an optional unit cost, each stored with a change notification. An
 * implicit conversion turns a line into an OperacionMateriaPrimaEntity, so it can be assigned
 * wherever one is expected.
 */
using Rendara.StandardEntities;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Model.EntidadesQuatera.Almacen.Movimientos;

namespace BravoVia.Model.EntidadesQuatera.Escandallos
{
    public class EscandalloMateriaPrimaEntity : SearcherEntidad
    {
        #region Variables
        private int _idEscandallo;
        private int _idProducto;
        private string _nombreProducto;
        private decimal _unds;
        private TipoCosteEnum _tipoCoste;
        /// <summary>
        /// Nullable, so a line can have no unit cost set. TipoCoste is a non-nullable enum and
        /// starts at its default value.
        /// </summary>
        private decimal? _costeUnd;
        #endregion Variables

        #region Propiedades públicas
        public int IdEscandallo
        {
            get { return _idEscandallo; }
            set { _idEscandallo = value; OnPropertyChanged("IdEscandallo"); }
        }

        public int IdProducto
        {
            get { return _idProducto; }
            set { _idProducto = value; OnPropertyChanged("IdProducto"); }
        }

        public string NombreProducto
        {
            get { return _nombreProducto; }
            set { _nombreProducto = value; OnPropertyChanged("NombreProducto"); }
        }

        public decimal Unds
        {
            get { return _unds; }
            set { _unds = value; OnPropertyChanged("Unds"); }
        }

        public TipoCosteEnum TipoCoste
        {
            get { return _tipoCoste; }
            set { _tipoCoste = value; OnPropertyChanged("TipoCoste"); }
        }
        public decimal? CosteUnd
        {
            get { return _costeUnd; }
            set { _costeUnd = value; OnPropertyChanged("CosteUnd"); }
        }


        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }
        #endregion Propiedades públicas

        #region Métodos públicos
        /// <summary>
        /// Builds a new object on each conversion and carries only IdProducto (as
        /// IdProductoServicio), Unds (as Unidades) and NombreProducto. Id, IdEscandallo, TipoCoste
        /// and CosteUnd are not passed on. A null source throws NullReferenceException, because its
        /// properties are read directly.
        /// </summary>
        public static implicit operator OperacionMateriaPrimaEntity(EscandalloMateriaPrimaEntity escandalloMateriaPrima)
        {
            return new OperacionMateriaPrimaEntity()
            {
                IdProductoServicio =  escandalloMateriaPrima.IdProducto,
                Unidades = escandalloMateriaPrima.Unds,
                NombreProducto = escandalloMateriaPrima.NombreProducto
            };
        }
        #endregion Métodos públicos
    }
}
