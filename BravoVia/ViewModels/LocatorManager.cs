/*
 * Registers services and view models with the shared Locator container. ConfigLocator registers
 * services first and view models second. Navigation, dialog and database-creator services are
 * registered as singletons, and the rest through Register. The services must be in place before
 * NavigatorManager.ConfigNavigator resolves INavigationService and IUtilsService from the same
 * container.
 */
using Rendara.XamarinDialogService;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationService;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinSqlite;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using BravoVia.Services;
using BravoVia.Services.LogService;
using BravoVia.Services.WebService;
using BravoVia.ViewModels.Buscadores;
using BravoVia.ViewModels.Envase;
using BravoVia.ViewModels.Localizacion;
using BravoVia.ViewModels.Opciones;
using BravoVia.ViewModels.Planificacion;

namespace BravoVia.ViewModels
{
    public class LocatorManager
    {
        public LocatorManager()
        {
            
        }
		public void ConfigLocator()
		{
			RegisterServices();
			RegisterViewModels();
		}
        /// <summary>
        /// A view model must be registered here to be resolved. For example, LoginViewModel's
        /// constructor takes ISqliteService and IWebService, which RegisterServices provides.
        /// </summary>
        private void RegisterViewModels()
        {
            Locator.Instance.Register<LoginViewModel>();
            Locator.Instance.Register<InitialViewModel>();
            Locator.Instance.Register<MenuViewModel>();
            Locator.Instance.Register<MainViewModel>();
            Locator.Instance.Register<ListaOperacionesViewModel>();
            Locator.Instance.Register<RegistroOperacionesViewModel>();
            Locator.Instance.Register<AreasViewModel>();
            Locator.Instance.Register<AreaDetailViewModel>();
            Locator.Instance.Register<FichaEnvaseViewModel>();
            Locator.Instance.Register<BuscadorEnvasesViewModel>();
            Locator.Instance.Register<BuscadorRecursosViewModel>();
    
            Locator.Instance.Register<BuscadorCompraEnvaseViewModel>();
            Locator.Instance.Register<BuscadorEnvaseVentaViewModel>();
            Locator.Instance.Register<BuscadorEnvasesConProductoViewModel>();
            Locator.Instance.Register<OpcionesViewModel>();
            Locator.Instance.Register<BuscadorAlmacenesViewModel>();
            Locator.Instance.Register<BuscadorProductosViewModel>();
            Locator.Instance.Register<BuscadorProductosResultanteViewModel>();
        }

        private void RegisterServices()
        {
            // Registered as a singleton, so the mappings NavigatorManager adds stay on the one
            // shared navigation instance.
            Locator.Instance.RegisterSingleton<INavigationService, NavigationService>();
            Locator.Instance.RegisterSingleton<IDialogService, DialogService>();
			Locator.Instance.RegisterSingleton<ISqliteDatabaseCreatorService, Services.SqliteDatabaseCreatorServiceApp>();
			Locator.Instance.Register<ISqliteService, SqliteService>();
			Locator.Instance.Register<IMenuService, MenuService>();
			Locator.Instance.Register<Rendara.XamarinLogBase.ILogManager, LogApp>();
            // The same WebService class is registered under both IWebService and the base
            // web-service interface.
            Locator.Instance.Register<IWebService, WebService>();
            Locator.Instance.Register<Rendara.XamarinServiciosWebExtensionBase.IBaseWebService, WebService>();

            Locator.Instance.Register<Rendara.UtilsBase.IUtilsService, Rendara.Utils.UtilsService>();
        }
    }
}
