/*
 * Holds one denomination type as a code and a name, with each setter raising a change
 * notification.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Productos
{
    /// <summary>
    /// Declared with no access modifier, so it defaults to internal and only code in the same
    /// assembly can use it.
    /// </summary>
    class TipoDenominacionEntity : EntidadDominioBase
    {
        private string _codigo;
        private string _nombre;

        public string Codigo
        {
            get => _codigo;
            set
            {
                _codigo = value;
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
