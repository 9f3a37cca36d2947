/*
 * Search list for ProductoAgricolaEntity items. It sends the text without a length check, with
 * NumberOfRegisters (100) first and the search text second, the reverse of the other searchers'
 * argument order.
 */
using BravoVia.Model.EntidadesQuatera.Productos;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Planificacion;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorProductosResultanteViewModel : BodegasHeavyList<ProductoAgricolaEntity, RegistroOperacionesViewModel>
    {
        protected override async Task<List<ProductoAgricolaEntity>> SearchItems()
        {
            return (await WebService.GetBuscadorProductos(NumberOfRegisters, this.SearchText)).ToList();
        }
    }
}
