/*
 * Shared base for the search list view models: it resolves the web service once, in the
 * constructor, and sets the loading text and a page size of 100 records. It also supplies the
 * alerts the base list raises when a search returns too many items or none. Subclasses only
 * implement SearchItems.
 */
using Rendara.StandardEntitiesBase;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using BravoVia.Resources;
using BravoVia.Services.WebService;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Base
{
    public abstract class BodegasHeavyList<T, VM> : ViewModelHeavyList<T, VM>
    where T : class, IEntidadDominioBaseConId, ISearcherEntidad
    where VM : IViewModelCrud
    {
        protected readonly IWebService WebService;
        protected abstract override Task<List<T>> SearchItems();
        /// <summary>
        /// Minimum search length, counted after trimming, that subclasses check before calling the
        /// web service; override it to change the limit.
        /// </summary>
        protected virtual int _numeroMinimoCaracteresBusqueda => 3;
        protected override string CargandoMessage => AppResource.Cargando;
        protected override int NumberOfRegisters => 100;

        public BodegasHeavyList() : base()
        {
            WebService = Locator.Instance.Resolve<IWebService>();
        }
        protected override void ShowNumeroItemsSuperadoMessage()
        {
            // Reads as the exceeded text, 100, the records word, a line break, then the will-show
            // text, 100 and the first word; the alert is not awaited.
            _dialogService.ShowAlertAsync(string.Format("{0} {1} {2} {3} {4} {5} {6}", AppResource.NumeroRegistrosSuperado, NumberOfRegisters, AppResource.Registros, Environment.NewLine, AppResource.SeMostraranLos, NumberOfRegisters, AppResource.Primeros), AppResource.Aviso, AppResource.Aceptar);
        }

        protected override void ShowNoSeHanEncontradoItemsMessage()
        {
            _dialogService.ShowAlertAsync(AppResource.RegistrosNoEncontrados, AppResource.Aviso, AppResource.Aceptar);
        }
    }

}
