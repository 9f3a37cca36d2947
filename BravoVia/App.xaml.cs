/*
 * Starts the app by wiring services in a fixed order. The service locator is configured first
 * because logging, database creation and navigation all resolve their services from it. Database
 * creation is awaited before dialog texts, navigation, device info and the first page are set up,
 * so the start page runs against a created database. Sleep and resume do nothing.
 */
using Rendara.XamarinDialogService;
using Rendara.XamarinResources;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using BravoVia.Helpers;
using BravoVia.Resources;
using BravoVia.Services;
using BravoVia.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs as async void, so an exception from the awaited database creation is not
        /// returned to a caller. The steps after the await run only once creation completes.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            ConfigLocator();
            InicializarLog();
            await CreateDataBase();
            ConfigDialogServie();
            ConfigNavigationServie();
            LoadInfoDevice();
            InitNavigation();
        }

        private void ConfigLocator()
        {
            var locatorManager = new LocatorManager();
            locatorManager.ConfigLocator();
        }

        private void ConfigDialogServie()
        {
            // Dialog defaults come from localized resources, so they follow the resource culture
            // in effect at startup.
            Rendara.XamarinDialogService.ConfigValues.LoadingDefaultMessage = AppResource.Cargando;
            Rendara.XamarinDialogService.ConfigValues.OkText = AppResource.Aceptar;
            Rendara.XamarinDialogService.ConfigValues.CancelText = AppResource.Cancelar;
        }

        private System.Threading.Tasks.Task CreateDataBase()
        {
            var dbService = Locator.Instance.Resolve<Rendara.XamarinSqliteBase.ISqliteDatabaseCreatorService>();
            return dbService.CreateDatabaseAsync();
        }

        private void ConfigNavigationServie()
        {
            NavigatorManager navigatorManager = new NavigatorManager();
            navigatorManager.ConfigNavigator();
        }

        private void InitMultilingualconfiguration()
        {
            Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo(String.Empty);
            AppResource.Culture = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        }

        private void InitNavigation()
        {
            var navigationService = Locator.Instance.Resolve<Rendara.XamarinNavigationServiceBase.INavigationService>();
            // This step must come last because it relies on the navigator configured earlier.
            navigationService.NavigateToStart();
        }

        private void InicializarLog()
        {
            // A failed resolution is swallowed, along with any failure while logging it, so
            // startup continues with whatever GlobalValues.LOG already held.
            try
            {
                GlobalValues.LOG = Locator.Instance.Resolve<Rendara.XamarinLogBase.ILogManager>();
            }
            catch (Exception ex)
            {
                try
                {
                    GlobalValues.LOG.WriteLogErr(this.GetType().ToString(), "App", ex);
                }
                catch (Exception exc) { }
            }
        }

        private void LoadInfoDevice()
        {
            Helpers.GlobalValues.DEVICE_INFO = Plugin.DeviceInfo.CrossDeviceInfo.Current;
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
