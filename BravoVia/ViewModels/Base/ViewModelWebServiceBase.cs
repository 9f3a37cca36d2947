/*
 * Base for CRUD view models that call the web service: it resolves IWebService from the locator
 * once, in the constructor, and keeps it for subclasses.
 */
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinViewModels;
using BravoVia.Services.WebService;

namespace BravoVia.ViewModels.Base
{
    public abstract class ViewModelWebServiceBase<T> : ViewModelCrud<T>
    where T : EntidadDominioBaseConId, ISearcherEntidad, new()
    {
        protected readonly IWebService WebService;
        protected ViewModelWebServiceBase()
        {
            WebService = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<IWebService>();
        }
    }
}
