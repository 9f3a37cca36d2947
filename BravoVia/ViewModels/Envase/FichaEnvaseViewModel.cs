/*
 * Container sheet: it receives the selected EnvasesEntity through a navigation parameter, then
 * loads its sheet, analytic values and operations from the web service. PostLoadEntity depends on
 * the Envase set by LoadEntity. Its two loads run one after the other, each with its own busy
 * indicator. Each logs its own failure without stopping the other.
 */
using Rendara.XamarinNavigationService;
using BravoVia.Helpers;
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Model.Operaciones;
using BravoVia.Services.WebService;
using BravoVia.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BravoVia.ViewModels.Envase
{
    public class FichaEnvaseViewModel : ViewModelWebServiceBase<EnvasesEntity>
    {
        Rendara.XamarinNavigationServiceBase.CustomParam _inputParam;
        /// <summary>
        /// Fields start as empty objects, so bindings have values to read before the loads finish.
        /// </summary>
        private EnvasesEntity _envase = new EnvasesEntity();
        private FichaEnvaseEntity _fichaEnvase = new FichaEnvaseEntity();
        private List<AnaliticaValorEntity> _analiticas = new List<AnaliticaValorEntity>();
        private List<OperacionesXEntity> _operaciones = new List<OperacionesXEntity>();
        public EnvasesEntity Envase
        {
            get { return _envase; }
            set
            {
                _envase = value;
                OnPropertyChanged(nameof(Envase));
            }
        }
        public FichaEnvaseEntity FichaEnvase
        {
            get { return _fichaEnvase; }
            set
            {
                _fichaEnvase = value;
                OnPropertyChanged(nameof(FichaEnvase));
            }
        }
        public List<AnaliticaValorEntity> Analiticas
        {
            get { return _analiticas; }
            set
            {
                _analiticas = value;
                OnPropertyChanged(nameof(Analiticas));
            }
        }
        public List<OperacionesXEntity> Operaciones
        {
            get { return _operaciones; }
            set
            {
                _operaciones = value;
                OnPropertyChanged(nameof(Operaciones));
            }
        }
        public Rendara.XamarinNavigationServiceBase.CustomParam InputParam
        {
            get { return _inputParam; }
            set
            {
                _inputParam = value;
                OnPropertyChanged(nameof(InputParam));
            }
        }
        public FichaEnvaseViewModel() : base()
        {

        }
        public override async Task LoadEntity(object parameter)
        {
            await base.LoadEntity(parameter);
            var param = parameter as Rendara.XamarinNavigationServiceBase.CustomParam;
            // Envase comes from the Params of the CustomParam, which BuscadorEnvasesViewModel and
            // AreaDetailViewModel fill under the name SelectedItem.
            this.Envase = (param.Params as EnvasesEntity);
        }

        public override async Task PostLoadEntity()
        {
            await base.PostLoadEntity();
            // The sheet loads first and the operations second; each is awaited fully, so the busy
            // indicator appears twice in sequence.
            await this.ObtenerFichaEnvase(this.Envase);
            await this.ObtenerOperaciones(this.Envase);
        }

        private async Task ObtenerOperaciones(EnvasesEntity envase)
        {
            try
            {
                InitOcupado(Resources.AppResource.Cargando);
                if (envase != null)
                {
                    // Both extra arguments are sent empty; Operaciones is replaced only when the
                    // call succeeds, otherwise it keeps its previous list.
                    this.Operaciones = (await WebService.GetOperacionesById(envase.Id, string.Empty, string.Empty)).ToList();
                }
            }
            catch (Exception e)
            {
                // Errors are logged, not shown, so the page keeps whatever lists it had before.
                GlobalValues.LOG.WriteLogErr(typeof(FichaEnvaseViewModel).ToString(), nameof(ObtenerOperaciones), e);
            }
            finally
            {
                FinishOcupado();
            }
        }

        private async Task ObtenerFichaEnvase(EnvasesEntity envase)
        {
            try
            {
                InitOcupado(Resources.AppResource.Cargando);
                // The sheet is fetched only when the container already carries an
                // AnaliticasValores collection; otherwise FichaEnvase and Analiticas keep their
                // previous values, empty by default.
                if (envase.AnaliticasValores != null)
                {
                    this.FichaEnvase = await WebService.GetFichaEnvase(envase.Id);
                    // The analytics are copied out of the fetched sheet into their own list, which
                    // is what the page binds to.
                    this.Analiticas = this.FichaEnvase.Analiticas.ToList();
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(FichaEnvaseViewModel).ToString(), nameof(ObtenerFichaEnvase), e);
            }
            finally
            {
                FinishOcupado();
            }
        }
    }
}
