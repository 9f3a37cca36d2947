/*
 * Holds a named and described escandallo type. Both setters store the value and call
 * OnPropertyChanged with the property name, and DisplayValue shows the base Id as text rather than
 * Nombre.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Escandallos
{
    public class TipoEscandalloEntity : SearcherEntidad
    {
        #region Variables
        private string _nombre;
        private string _descripcion;
        #endregion Variables

        #region Propiedades públicas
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
        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }
        #endregion Propiedades públicas
    }
}
