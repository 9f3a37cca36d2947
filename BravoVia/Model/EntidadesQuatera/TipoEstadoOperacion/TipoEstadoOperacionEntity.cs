/*
 * Holds an operation state type on top of SearcherEntidad with a name and a code, each setter
 * raising a change notification under its property name.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.TipoEstadoOperacion
{
    public class TipoEstadoOperacionEntity : SearcherEntidad
    {
        #region Propiedades privadas
        private string _nombre;
        private string _codigo;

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
            }
        }

        public string Codigo
        {
            get
            {
                return _codigo;
            }

            set
            {
                _codigo = value;
                OnPropertyChanged("Codigo");
            }
        }

        /// <summary>
        /// Shows the Id as text, for example "3", rather than the name or code.
        /// </summary>
        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }

        #endregion
    }
}
