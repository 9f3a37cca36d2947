/*
 * Container search that forwards the text to the service without a length check. It passes
 * NumberOfRegisters (100) as the count, where BuscadorEnvasesViewModel passes 101.
 */
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Envase;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorEnvasesConProductoViewModel : BodegasHeavyList<EnvasesEntity, FichaEnvaseViewModel>
    {
        protected override async Task<List<EnvasesEntity>> SearchItems()
        {
            return (await WebService.GetBuscadorEnvases(this.SearchText, NumberOfRegisters)).ToList();
        }
    }
}
