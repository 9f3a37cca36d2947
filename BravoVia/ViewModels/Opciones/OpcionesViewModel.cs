/*
 * Options screen: it shows a title with the device number and offers a Diagnosticar command. When
 * the web service is reachable, the command uploads the local SQLite database file through
 * DiagnosticoService and reports success or failure. When it is not, an alert is shown and nothing
 * is sent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rendara.AzureStorage;
using Rendara.StandardEntities;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModels;
using BravoVia.Helpers;
using BravoVia.Resources;
using BravoVia.Services.WebService;
using Xamarin.Forms;
using Rendara.XamarinViewModelsBase;

namespace BravoVia.ViewModels.Opciones
{
    public class OpcionesViewModel : Rendara.XamarinViewModels.ViewModelCrud<EntidadDominioBaseConId>
    {
        private readonly IWebService WebService;
        /// <summary>
        /// The title is the configuration resource text, then " - ", then the device number from
        /// GlobalValues.
        /// </summary>
        public string NumeroDispositivoFrontal => string.Format(AppResource.ConfiguracionMayus + " - " + GlobalValues.NUMERODISPOSITIVOFRONTAL);
        public System.Windows.Input.ICommand Diagnosticar { get; set; }
        public OpcionesViewModel() : base()
        {
            WebService = Locator.Instance.Resolve<IWebService>();
        }
        #region Commands

        protected override void CreateCommands()
        {
            // The lambda awaits SendDiagnostico, whose errors are caught and logged inside it.
            Diagnosticar = new Command(async () => { await SendDiagnostico(); });
        }
        #endregion
        private async Task SendDiagnostico()
        {
            try
            {
                InitOcupado(AppResource.Diagnosticando);
                if (await WebService.ComprobarConexion())
                {
                    DiagnosticoService dService = new DiagnosticoService();
                    string dbPath = DependencyService.Get<ISqliteClientService>().GetPath();
                    // The file name is the last "/"-separated segment of the path, e.g. a path
                    // ending in "/db/app.db3" gives "app.db3"; the full path is sent as well.
                    string file = dbPath.Split('/').Last();
                    var resultado = await dService.EnviarDatosDiagnostico(GlobalValues.NOMBREAPPAZURE, file, dbPath, GlobalValues.Suscripcion, GlobalValues.NUMERODISPOSITIVOFRONTAL);
                    // The upload reports true or false; false shows the same failure message as an
                    // exception does.
                    if (resultado)
                    {
                        _dialogService.ShowSplash(AppResource.DiagnosticoOK);
                    }
                    else
                    {
                        _dialogService.ShowError(AppResource.DiagnosticoNoOk);
                    }
                }
                else
                {
                    await this._dialogService.ShowAlertAsync(AppResource.OfflineSyncMsg, AppResource.OfflineLoginTitle, AppResource.Aceptar);
                    // Offline, the alert is awaited and the method returns; finally still clears
                    // the busy indicator.
                    return;
                }
            }
            catch (Exception e)
            {
                // Failures are logged, and the user is told the diagnosis was not sent.
                GlobalValues.LOG.WriteLogErr(typeof(OpcionesViewModel).ToString(), nameof(SendDiagnostico), e);
                _dialogService.ShowError(AppResource.DiagnosticoNoOk);
            }
            finally
            {
                FinishOcupado();
            }
        }
    }
}
