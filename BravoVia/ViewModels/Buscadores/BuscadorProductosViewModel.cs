/*
 * Search list for ProductoServicioEntity items. With no length check, it requests
 * NumberOfRegisters + 1 items (101) for the search text and passes null as the third argument.
 */
using BravoVia.Model.EntidadesQuatera.ERP.Productos;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Planificacion;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorProductosViewModel : BodegasHeavyList<ProductoServicioEntity, RegistroOperacionesViewModel>
    {
        protected override async Task<List<ProductoServicioEntity>> SearchItems()
        {
            return (await WebService.GetAllProductos(NumberOfRegisters + 1, SearchText, null)).ToList();
        }
    }
}
