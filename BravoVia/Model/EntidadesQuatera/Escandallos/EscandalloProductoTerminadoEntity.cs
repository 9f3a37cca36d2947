/*
 * Holds one finished-product line of an escandallo: the parent and product keys, the product name,
 * the units and the share of cost it takes. Each setter calls OnPropertyChanged with the property
 * name.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Escandallos
{
    public class EscandalloProductoTerminadoEntity : SearcherEntidad
    {
        #region Variables
        private int _idEscandallo;
        private int _idProducto;
        private string _nombreProducto;
        private decimal _unds;
        private decimal _porcentajeCoste;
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

        /// <summary>
        /// A percentage, not a fraction. EscandalloEntity sums this over all its finished products
        /// and accepts only an exact total of 100, such as 70 and 30.
        /// </summary>
        public decimal PorcentajeCoste
        {
            get { return _porcentajeCoste; }
            set { _porcentajeCoste = value; OnPropertyChanged("PorcentajeCoste"); }
        }
        #endregion Propiedades públicas

        /// <summary>
        /// Displays the base Id as text.
        /// </summary>
        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }
    }
}
