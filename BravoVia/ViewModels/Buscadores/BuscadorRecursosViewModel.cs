/*
 * Search list for RecursoEntity items. It applies the shared minimum-length check, then asks the
 * service for NumberOfRegisters + 1 items, 101 by default, sending the untrimmed text.
 */
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Planificacion;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorRecursosViewModel : BodegasHeavyList<RecursoEntity, RegistroOperacionesViewModel>
    {
        protected override async Task<List<RecursoEntity>> SearchItems()
        {
            // Trimming means "   ab" counts as 2 characters; it is rejected with an error and an
            // empty list.
            if (this.SearchText.Trim().Length < _numeroMinimoCaracteresBusqueda)
            {
                _dialogService.ShowError(string.Format("{0} {1} {2}", Resources.AppResource.AvisoNumeroMinimoCaracteresBusqueda, this._numeroMinimoCaracteresBusqueda, Resources.AppResource.Caracteres));
                return new List<RecursoEntity>();
            }
            return (await WebService.GetBuscadorRecursos(this.SearchText, NumberOfRegisters + 1)).ToList();
        }
    }
}
