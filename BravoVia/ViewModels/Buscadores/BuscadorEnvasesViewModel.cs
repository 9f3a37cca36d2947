/*
 * Container search list opened from the menu. It applies the minimum-length check, requests
 * NumberOfRegisters + 1 items, and opens the container sheet on selection. The chosen item goes to
 * FichaEnvaseViewModel as the Params of a CustomParam named SelectedItem.
 */
using System;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Envase;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rendara.XamarinNavigationServiceBase;

namespace BravoVia.ViewModels.Buscadores
{
    public class BuscadorEnvasesViewModel : BodegasHeavyList<EnvasesEntity, FichaEnvaseViewModel>
    {
        /// <summary>
        /// async void, so callers cannot await it; the busy indicator is cleared in finally even if
        /// navigation throws.
        /// </summary>
        protected override async void NavigateToSelectedItem()
        {
            try
            {
                this.InitOcupado(Resources.AppResource.Cargando);
                var parameter = new CustomParam()
                {
                    ParamName = "SelectedItem",
                    Params = this.SelectedItem,
                };

                await this._navigationService.NavigateToAsync<FichaEnvaseViewModel>(parameter);

            }
            finally
            {
                this.FinishOcupado();
            }
        }
        protected override async Task<List<EnvasesEntity>> SearchItems()
        {
            if (this.SearchText.Trim().Length < _numeroMinimoCaracteresBusqueda)
            {
                _dialogService.ShowError(string.Format("{0} {1} {2}", Resources.AppResource.AvisoNumeroMinimoCaracteresBusqueda, _numeroMinimoCaracteresBusqueda, Resources.AppResource.Caracteres));
                return new List<EnvasesEntity>();
            }
            // Requests one more item than NumberOfRegisters: 101 with the default of 100.
            return (await WebService.GetBuscadorEnvases(this.SearchText, NumberOfRegisters + 1)).ToList();
        }
    }
}
