using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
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
    /// with the resources it uses.
    /// </summary>
    public class PaginasTests
    {
        [Fact]
        public void CadaPaginaMapeadaSeCreaConSusRecursos()
        {
            foreach (var nombre in typeof(App).Assembly.GetReferencedAssemblies())
                Assembly.Load(nombre);
            // The UI loop is not run: what the pages start asynchronously stays queued there.
            var bucle = new BucleUI();
            SynchronizationContext.SetSynchronizationContext(bucle);
            Device.PlatformServices = new ServiciosPlataforma(bucle);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            Application.SetCurrentApplication(new App());
            new LocatorManager().ConfigLocator();
            new NavigatorManager().ConfigNavigator();

            var mapeo = (Dictionary<Type, Type>)typeof(NavigationService).GetField("_mappings", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Locator.Instance.Resolve<INavigationService>());
            Assert.Equal(18, mapeo.Count);
            foreach (var pagina in mapeo.Values)
                Assert.IsAssignableFrom<Page>(Activator.CreateInstance(pagina));
        }
    }
}
