/*
 * Search list for AlmacenEntity items. The search text only gates the call: GetAllAlmacenes takes
 * no arguments, so the same full list comes back whatever was typed.
 */
using BravoVia.Model.EntidadesQuatera.Almacen.Almacen;
using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Planificacion;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorAlmacenesViewModel : BodegasHeavyList<AlmacenEntity, RegistroOperacionesViewModel>
    {
        protected override async Task<List<AlmacenEntity>> SearchItems()
        {
            // Text shorter than the minimum after trimming, e.g. " ab " (2 characters against 3),
            // shows an error and returns an empty list without calling the service.
            if (this.SearchText.Trim().Length < _numeroMinimoCaracteresBusqueda)
            {
                _dialogService.ShowError(string.Format("{0} {1} {2}", Resources.AppResource.AvisoNumeroMinimoCaracteresBusqueda, this._numeroMinimoCaracteresBusqueda, Resources.AppResource.Caracteres));
                return new List<AlmacenEntity>();
            }
            return (await WebService.GetAllAlmacenes()).ToList();
        }
    }
}
