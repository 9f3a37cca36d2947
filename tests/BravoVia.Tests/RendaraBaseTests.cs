using System.Collections.Generic;
using System.Threading.Tasks;
using Rendara.StandardEntities;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// The rules of the Rendara bases that every view model rests on: the locator, the CRUD start and the busy state.
    /// </summary>
    public class RendaraBaseTests
    {
        public interface IServicio { }
        public class Servicio : IServicio { }
        public class Cliente
        {
            public Cliente(IServicio servicio, Servicio concreto) { Servicio = servicio; Concreto = concreto; }
            public IServicio Servicio { get; }
            public Servicio Concreto { get; }
        }

        [Fact]
        public void Locator_InyectaPorConstructorYSoloElSingletonSeComparte()
        {
            var locator = new Locator();
            locator.Register<IServicio, Servicio>();
            var cliente = locator.Resolve<Cliente>();
            Assert.IsType<Servicio>(cliente.Servicio);
            Assert.NotNull(cliente.Concreto);
            Assert.NotSame(cliente.Servicio, locator.Resolve<IServicio>());

            locator.RegisterSingleton<IServicio, Servicio>();
            Assert.Same(locator.Resolve<IServicio>(), locator.Resolve<Cliente>().Servicio);
            Assert.Null(locator.Resolve<System.IDisposable>());
        }

        class Crud : ViewModelCrud<EntidadDominioBaseConId>
        {
            public readonly List<string> Pasos = new List<string>();
            public bool OcupadoAlCargar;
            public override Task ProcessData() { Pasos.Add("ProcessData"); OcupadoAlCargar = Busy; return Task.CompletedTask; }
            public override Task LoadEntity(object parameter) { Pasos.Add("LoadEntity " + parameter); Entity = new EntidadDominioBaseConId { Id = (int)parameter }; return Task.CompletedTask; }
            public override Task PostLoadEntity() { Pasos.Add("PostLoadEntity " + Entity.Id); return Task.CompletedTask; }
            public void Ocupar(int veces) { for (int i = 0; i < veces; i++) InitOcupado(); }
            public void Liberar(int veces) { for (int i = 0; i < veces; i++) FinishOcupado(); }
        }

        [Fact]
        public async Task ViewModelCrud_CargaConParametroYCreaLaEntidadSinEl()
        {
            var conId = new Crud();
            await conId.InitCrud(7, null, null);
            Assert.Equal(new[] { "ProcessData", "LoadEntity 7", "PostLoadEntity 7" }, conId.Pasos);
            Assert.True(conId.OcupadoAlCargar);
            Assert.False(conId.Busy);

            var nueva = new Crud();
            await nueva.InitCrud(null, null, null);
            Assert.Equal(new[] { "ProcessData", "PostLoadEntity 0" }, nueva.Pasos);
        }

        [Fact]
        public void Ocupado_SeAnidaYNoBajaDeCero()
        {
            var vm = new Crud();
            vm.Ocupar(2);
            vm.Liberar(1);
            Assert.True(vm.Busy);
            vm.Liberar(2);
            Assert.False(vm.Busy);
            vm.Ocupar(1);
            Assert.True(vm.Busy);
        }
    }
}
