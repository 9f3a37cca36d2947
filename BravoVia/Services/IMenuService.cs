using Rendara.ControlsNuGet.Model;
using System.Collections.ObjectModel;

namespace BravoVia.Services
{
    /// <summary>
    /// Servicio de menú
    /// </summary>
    public interface IMenuService
    {
        /// <summary>
        /// Método que carga el menu dinámico
        /// </summary>
        /// <returns>Collección inmutable de elementos</returns>
        ObservableCollection<CustomMenuItem> LoadMenu();
    }
}
