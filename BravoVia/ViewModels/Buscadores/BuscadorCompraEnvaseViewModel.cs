/*
 * Search list for container purchase operations. After the shared minimum-length check, it sends
 * the untrimmed search text to the service with two empty extra arguments.
 */
using BravoVia.Model.EntidadesQuatera.Almacen.Almacen;
using BravoVia.Model.EntidadesXamarin.Operaciones;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Planificacion;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorCompraEnvaseViewModel : BodegasHeavyList<OperacionesCompraXEntity, RegistroOperacionesViewModel>
    {
        protected override async Task<List<OperacionesCompraXEntity>> SearchItems()
        {
            // Below the minimum, an error is shown and an empty list is returned, so the service
            // is not called for short text.
            if (this.SearchText.Trim().Length < _numeroMinimoCaracteresBusqueda)
            {
                _dialogService.ShowError(string.Format("{0} {1} {2}", Resources.AppResource.AvisoNumeroMinimoCaracteresBusqueda, this._numeroMinimoCaracteresBusqueda, Resources.AppResource.Caracteres));
                return new List<OperacionesCompraXEntity>();
            }
            return (await WebService.GetCompraEnvase(this.SearchText, string.Empty, string.Empty)).ToList();
        }
    }
}
