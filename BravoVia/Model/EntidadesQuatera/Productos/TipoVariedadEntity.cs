/*
 * Holds one variety type as a code and a name, with each setter raising a change notification.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Productos
{
    public class TipoVariedadEntity : EntidadDominioBase
    {
        private string _codigo;
        private string _nombre;

        public string Codigo
        {
            get => _codigo;
            set
            {
                _codigo = value;
                // The name is a literal, so renaming the property means changing this string as
                // well.
                OnPropertyChanged("Codigo");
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
    }
}
