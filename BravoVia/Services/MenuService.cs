/*
 * Builds the side menu as three entries, each pairing a localized title with the view-model type
 * to open and an icon. Each icon is looked up by key in the application resource dictionary.
 * LoadMenu creates a new collection on every call, so callers share no state.
 */
using Rendara.ControlsNuGet.Model;
using Rendara.XamarinResources.ImageResource;
using Rendara.XamarinViewModelsBase;
using BravoVia.Resources;
using BravoVia.ViewModels.Buscadores;
using BravoVia.ViewModels.Opciones;
using BravoVia.ViewModels.Planificacion;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace BravoVia.Services
{
    public class MenuService : IMenuService
    {
        public ObservableCollection<CustomMenuItem> LoadMenu()
        {
            // Each icon is read from Application.Current.Resources by key and cast to
            // FileImageSource. That is turned into its file string before GetImage, so each key
            // must exist in the dictionary.
            return new ObservableCollection<CustomMenuItem>
            {
                new CustomMenuItem(AppResource.RegOperaciones, typeof(ListaOperacionesViewModel), ((string)(FileImageSource)Application.Current.Resources["operaciones"]).GetImage()) ,
                new CustomMenuItem(AppResource.FichaEnvases, typeof(BuscadorEnvasesViewModel), ((string)(FileImageSource)Application.Current.Resources["fichaEnvases"]).GetImage()) ,
                new CustomMenuItem(AppResource.MapaBodega, typeof(ViewModels.AreasViewModel), ((string)(FileImageSource)Application.Current.Resources["mapaBodegas"]).GetImage()) ,
            };
        }
    }
}
