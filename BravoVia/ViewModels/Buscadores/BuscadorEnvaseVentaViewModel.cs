/*
 * Search list for container sale operations. Unlike most searchers here, it has no minimum-length
 * check. Any text, even an empty one, goes straight to the service with two empty extra arguments.
 */
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesXamarin.Operaciones;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Planificacion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorEnvaseVentaViewModel : BodegasHeavyList<OperacionesEnvaseVentaXEntity, RegistroOperacionesViewModel>
    {
        protected override async Task<List<OperacionesEnvaseVentaXEntity>> SearchItems()
        {
            return (await WebService.GetEnvaseVenta(this.SearchText, string.Empty, string.Empty)).ToList();
        }
    }
}
