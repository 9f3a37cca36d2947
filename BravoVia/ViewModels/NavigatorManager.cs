/*
 * Configures the navigation service. It sets the bar colours from app resources, makes
 * LoginViewModel the start page and lists LoginView as a simple page type, then maps each view
 * model to its view. It resolves IUtilsService and INavigationService from Locator, so
 * LocatorManager.ConfigLocator must have run first. ConfigValues runs before ConfigMappings.
 */
using Rendara.XamarinDialogService;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationService;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using BravoVia.ViewModels.Buscadores;
using BravoVia.ViewModels.Localizacion;
using BravoVia.ViewModels.Envase;
using BravoVia.ViewModels.Planificacion;
using BravoVia.ViewModels.Opciones;
using Xamarin.Forms;
using System.Collections.Generic;

namespace BravoVia.ViewModels
{
    public class NavigatorManager
    {
        public NavigatorManager()
        {
            
        }

        public void ConfigNavigator()
        {
            ConfigValues();
            ConfigMappings();
        }

        private void ConfigValues()
        {
            Rendara.UtilsBase.IUtilsService utilsService = Locator.Instance.Resolve<Rendara.UtilsBase.IUtilsService>();
			// The resource values are cast to Color, so a missing key or a resource that is not a
			// Color throws here.
			Rendara.XamarinNavigationService.ConfigValues.NavigationViewBarBackgroundColor = (Color)utilsService.GetResourceValue("Azul");
            Rendara.XamarinNavigationService.ConfigValues.NavigationViewBarTextColor = (Color)utilsService.GetResourceValue("Blanco");
			Rendara.XamarinNavigationService.ConfigValues.StartPageViewModelType = typeof(LoginViewModel);
			Rendara.XamarinNavigationService.ConfigValues.SimplePageViewTypes = new List<System.Type>()
			{
				 typeof(Views.LoginView)
			};
		}

        private void ConfigMappings() 
        {
            // A view model needs a mapping here and a registration in LocatorManager to be
            // navigable; for example, AreasViewModel maps to AreaView.
            INavigationService navigator = Locator.Instance.Resolve<INavigationService>();

            navigator.AddPageViewModelMapping(typeof(LoginViewModel), typeof(Views.LoginView));
            navigator.AddPageViewModelMapping(typeof(InitialViewModel), typeof(Views.InitialView));
            navigator.AddPageViewModelMapping(typeof(MainViewModel), typeof(Views.MainView));
            navigator.AddPageViewModelMapping(typeof(MenuViewModel), typeof(Views.MenuView));
            navigator.AddPageViewModelMapping(typeof(ListaOperacionesViewModel), typeof(Views.Planificacion.ListaOperacionesView));
            navigator.AddPageViewModelMapping(typeof(RegistroOperacionesViewModel), typeof(Views.RegistroOperaciones.RegistroOperacionesView));
            navigator.AddPageViewModelMapping(typeof(AreasViewModel), typeof(Views.AreaView));
            navigator.AddPageViewModelMapping(typeof(AreaDetailViewModel), typeof(Views.Localizacion.AreaDetailView));
            navigator.AddPageViewModelMapping(typeof(BuscadorEnvasesViewModel), typeof(Views.Buscadores.BuscadorEnvasesView));
            navigator.AddPageViewModelMapping(typeof(FichaEnvaseViewModel), typeof(Views.FichaEnvaseView));
            navigator.AddPageViewModelMapping(typeof(BuscadorRecursosViewModel), typeof(Views.Buscadores.BuscadorRecursosView));
            navigator.AddPageViewModelMapping(typeof(BuscadorAlmacenesViewModel), typeof(Views.Buscadores.BuscadorAlmacenView));
            navigator.AddPageViewModelMapping(typeof(BuscadorProductosViewModel), typeof(Views.Buscadores.BuscadorProductosView));
            navigator.AddPageViewModelMapping(typeof(BuscadorCompraEnvaseViewModel), typeof(Views.Buscadores.BuscadorCompraEnvaseView));
            navigator.AddPageViewModelMapping(typeof(BuscadorEnvaseVentaViewModel), typeof(Views.Buscadores.BuscadorEnvaseVentaView));
            navigator.AddPageViewModelMapping(typeof(BuscadorProductosResultanteViewModel), typeof(Views.Buscadores.BuscadorProductosResultanteView));
            // This reuses BuscadorEnvasesView, the same view mapped to BuscadorEnvasesViewModel.
            navigator.AddPageViewModelMapping(typeof(BuscadorEnvasesConProductoViewModel), typeof(Views.Buscadores.BuscadorEnvasesView));
            navigator.AddPageViewModelMapping(typeof(OpcionesViewModel), typeof(Views.Opciones.OpcionesView));
        }
    }
}
