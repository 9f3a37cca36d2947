/*
 * Tests that start the app on a test platform. Plataforma loads the App assembly's references,
 * installs one UI loop as both the synchronization context and the loop behind the platform
 * services, sets the phone idiom, registers a system resources provider and then makes a new App
 * current; each test calls it first. One test checks that navigating back from a two-page detail
 * stack disposes only the popped page's view model. The other configures the locator and
 * navigator, then creates an instance of every page type in the navigation service's private
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BravoVia.Host;
using BravoVia.ViewModels;
using Rendara.XamarinNavigationService;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// The start: with the platform services the host gives, every page that NavigatorManager maps is created
    /// with the resources it uses. Going back disposes the view model of the page that goes.
    /// </summary>
    public class PaginasTests
    {
        /// <summary>
        /// Cerrado counts Dispose calls, so a test sees whether a view model was disposed and how
        /// many times.
        /// </summary>
        class Modelo : Rendara.XamarinViewModels.ViewModelBase
        {
            public int Cerrado;
            public override void Dispose() => Cerrado++;
        }

        static void Plataforma()
        {
            foreach (var nombre in typeof(App).Assembly.GetReferencedAssemblies())
                Assembly.Load(nombre);
            // The UI loop is not run: what the pages start asynchronously stays queued there.
            var bucle = new BucleUI();
            // The same bucle instance is passed to the platform services below, so work from both
            // ends up queued on one loop.
            SynchronizationContext.SetSynchronizationContext(bucle);
            Device.PlatformServices = new ServiciosPlataforma(bucle);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            // The App is created last, after the services and the resources provider are
            // registered.
            Application.SetCurrentApplication(new App());
        }

        [Fact]
        public async Task Volver_EnMenuYDetalle_CierraElModeloDeLaPaginaQuitadaYNoElDelMenu()
        {
            Plataforma();
            Modelo menu = new Modelo(), quitada = new Modelo();
            var principal = new MasterDetailViewBase { BindingContext = menu, Master = new ContentPage { Title = "Menú" }, Detail = new CustomNavigationView(new ContentPage()) };
            Application.Current.MainPage = principal;
            await principal.Detail.Navigation.PushAsync(new ContentPage { BindingContext = quitada });

            await new NavigationService().NavigateBackAsync();
            // Expected: the menu's model is never disposed, the popped page's model is disposed
            // once, and the detail stack is back to its root page alone.
            Assert.Equal((0, 1, 1), (menu.Cerrado, quitada.Cerrado, principal.Detail.Navigation.NavigationStack.Count));
        }

        [Fact]
        public void CadaPaginaMapeadaSeCreaConSusRecursos()
        {
            Plataforma();
            new LocatorManager().ConfigLocator();
            new NavigatorManager().ConfigNavigator();

            // Reads the private _mappings field of the registered INavigationService by
            // reflection; if that field is renamed, GetField returns null and the test fails with
            // an exception.
            var mapeo = (Dictionary<Type, Type>)typeof(NavigationService).GetField("_mappings", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Locator.Instance.Resolve<INavigationService>());
            // 18 is the number of mappings; adding or removing one means changing it here.
            Assert.Equal(18, mapeo.Count);
            foreach (var pagina in mapeo.Values)
                Assert.IsAssignableFrom<Page>(Activator.CreateInstance(pagina));
        }
    }
}
