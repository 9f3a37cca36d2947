/*
 * Runs the login screen. On init it loads stored credentials from SQLite. The Entrar command then
 * checks them in a fixed order: local field checks, environment lookup and service validation,
 * device registration and linked-person check, and saving. Only after all of these does it
 * navigate to MainViewModel. Each step shows its own error and returns false, which stops the
 * chain. Results go into the static GlobalValues and onto Credenciales, which is persisted through
 * ISqliteService.
 */
using System;
using System.Threading.Tasks;
using Rendara.XamarinViewModels;
using System.Windows.Input;
using Xamarin.Forms;
using BravoVia.Helpers;
using BravoVia.Services.WebService;
using Rendara.XamarinSqliteBase;
using System.Collections.Generic;
using System.Linq.Expressions;
using BravoVia.Resources;
using BravoVia.Model.Enumerados;
using BravoVia.Model.EntidadesXamarin.DispositivoLocal;
using BravoVia.Model;
using Rendara.StandardEntities;

namespace BravoVia.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        #region Atributos Privados

        /// <summary>
        /// Bound to the form; LoadCredenciales replaces it with the stored row.
        /// </summary>
        private Model.Credenciales _credenciales;
        private IWebService _webService;

        private readonly ISqliteService _sqliteService;
        #endregion

        #region Atributos Públicos

        public Model.Credenciales Credenciales
        {
            get => _credenciales;
            set
            {
                _credenciales = value;
                OnPropertyChanged("Credenciales");
            }
        }

        #endregion

        public ICommand Entrar { get; set; }

        /// <summary>
        /// Starts the async void login without awaiting it; errors are logged inside EntrarAsync.
        /// </summary>
        private void EntrarExecute()
        {
            EntrarAsync();
        }
        protected override void CreateCommands()
        {
            base.CreateCommands();
            Entrar = new Command(EntrarExecute);
        }

        public LoginViewModel(ISqliteService sqliteService, IWebService webService)
        {
            _credenciales = new Model.Credenciales();
            _sqliteService = sqliteService;
            _webService = webService;
        }


        /// <summary>
        /// The service result is cast to EntornosEnum and stored both globally and on Credenciales
        /// as an int, so the credentials validated next carry IdEntorno.
        /// </summary>
        private async Task LoadEntorno()
        {

            GlobalValues.EntornoSuscripcion = (EntornosEnum)await _webService.GetEntornoSuscripcion(Credenciales.Suscripcion);
            Credenciales.IdEntorno = (int)GlobalValues.EntornoSuscripcion;
        }
        /// <summary>
        /// Any exception from a step is logged and the user stays on the login page.
        /// </summary>
        private async void EntrarAsync()
        {
            try
            {
                InitOcupado(AppResource.Validando);
                if (!ShowErroresLocales())
                {
                    return;
                }

                if (!await ShowErroresServicioAsync())
                {
                    return;
                }

                if (!await SaveCredencialesAsync())
                {
                    return;
                }

                SaveGlobalValues();

                // Runs only when the device and the linked person were checked and the credentials
                // saved.
                await _navigationService.NavigateToAsync<MainViewModel>(true);
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(LoginViewModel).ToString(), "EntrarAsync", ex);
            }
            finally
            {
                FinishOcupado();
            }
        }

        private async Task LoadData()
        {
            try
            {
                InitOcupado(AppResource.Iniciando);
                await LoadCredenciales();
            }
            finally
            {
                FinishOcupado();
            }
        }

        public async override Task InitAsync(object navigationData)
        {
            await base.InitAsync(navigationData);
            await LoadData();
        }

        private async Task LoadCredenciales()
        {
            // Only the first stored row is used. With no rows, empty credentials are shown.
            List<Model.Credenciales> listaCredenciales = await _sqliteService.GetItemsAsync<Model.Credenciales>(null);

            if (listaCredenciales.Count == 0)
            {
                Credenciales = new Model.Credenciales();
            }
            else
            {
                Credenciales = listaCredenciales[0];
            }
        }

        /// <summary>
        /// Exceptions from the environment lookup or validation propagate to EntrarAsync's catch.
        /// </summary>
        private async Task<bool> ShowErroresServicioAsync()
        {
            await LoadEntorno();


            if (! await _webService.ValidateCredenciales(Credenciales))
            {
                _dialogService.ShowError(AppResource.CredencialesIncorrectos);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves credentials only after the device is registered and the user has a linked person;
        /// returns false when either check or the save fails.
        /// </summary>
        private async Task<bool> SaveCredencialesAsync()
        {
           
            try
            {
                InitOcupado();
                // The password is cleared after validation has already used it, so it is simply
                // not stored when not remembered.
                if (!Credenciales.RecordarPassword)
                {
                    Credenciales.Password = string.Empty;
                }

                GlobalValues.Suscripcion = this.Credenciales.Suscripcion;
                GlobalValues.Usuario = this.Credenciales.Usuario;
                Credenciales.Token = GlobalValues.Token;
                // && short-circuits, so CheckPersona runs only after device registration succeeds.
                if( await GetNumeroDispositivo() && CheckPersona())
                {
                    await _sqliteService.SaveItemAsync(Credenciales);
                    return true;
                }
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(LoginViewModel).ToString(), "SaveCredencialesAsync", ex);

            }

            finally
            {
                FinishOcupado();
            }
            return false;
        }

        /// <summary>
        /// Fields are checked in order and only the first missing one is reported. A
        /// whitespace-only value counts as missing.
        /// </summary>
        private bool ShowErroresLocales()
        {
            if (string.IsNullOrWhiteSpace(Credenciales.Suscripcion))
            {
                _dialogService.ShowError(AppResource.IndiqueSuscripcion);
            }
            else if (string.IsNullOrWhiteSpace(Credenciales.Usuario))
            {
                _dialogService.ShowError(AppResource.IndiqueUsuario);
            }
            else if (string.IsNullOrWhiteSpace(Credenciales.Password))
            {
                _dialogService.ShowError(AppResource.IndiqueContraseña);
            }
            else
            {
                return true;
            }

            return false;
        }

        private void SaveGlobalValues()
        {
            GlobalValues.CargarEstadosOperaciones();
        }

        /// <summary>
        /// Registers this device with its id, name and the current time. On a response, the device
        /// numbers are copied to GlobalValues and Credenciales and saved. On a null response, the
        /// numbers stored from an earlier login are used, with null read as 0, and either being 0
        /// fails. For example, a stored local number of 5 with a null front number gives a front
        /// number of 0, an error and false. Exceptions also show an error and return false.
        /// </summary>
        private async Task<bool> GetNumeroDispositivo()
        {
            var dispositivo = new DispositivoLocal()
            { FechaUltimoAcceso = DateTime.Now, Identificador = GlobalValues.DEVICE_INFO.Id, Nombre = GlobalValues.DEVICE_INFO.DeviceName };
            try
            {
                InitOcupado(AppResource.Cargando);
                DispositivoLocal response = await _webService.SaveDispositivoLocal(dispositivo);
                if (response != null)
                {
                    GlobalValues.NUMERODISPOSITIVOLOCAL = response.Id;
                    GlobalValues.NUMERODISPOSITIVOFRONTAL = response.NumeroDispositivoFrontal;
                    GlobalValues.NOMBREDISPOSITIVO = response.Nombre;
                    this.Credenciales.NumeroDispositivoFrontal = GlobalValues.NUMERODISPOSITIVOFRONTAL;
                    this.Credenciales.NumeroDispositivoLocal = GlobalValues.NUMERODISPOSITIVOLOCAL;
                    await _sqliteService.SaveItemAsync(Credenciales);

                    return true;
                }
                else
                {
                    GlobalValues.NUMERODISPOSITIVOLOCAL = Credenciales.NumeroDispositivoLocal ?? 0;
                    GlobalValues.NUMERODISPOSITIVOFRONTAL = Credenciales.NumeroDispositivoFrontal ?? 0;
                    if (GlobalValues.NUMERODISPOSITIVOFRONTAL == 0 || GlobalValues.NUMERODISPOSITIVOLOCAL == 0)
                    {
                        _dialogService.ShowError(AppResource.ErrorNDispositivo);
                        OnPropertyChanged("Credenciales");
                        GlobalValues.LOG.WriteLog(typeof(LoginViewModel).ToString(), "GetNumeroDispositivo", $"Se ha producido un error al intentar obtener el número de dispositovo del terminal {GlobalValues.DEVICE_INFO.Id} {GlobalValues.DEVICE_INFO.DeviceName}");
                        return false;
                    }
                    return true;

                }
            }
            catch (Exception ex)
            {
                _dialogService.ShowError(AppResource.ErrorNDispositivo);
                GlobalValues.LOG.WriteLogErr(typeof(LoginViewModel).ToString(), "GetNumeroDispositivo", ex);
                return false;

            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// A PersonaAsociada of 0 on the user token means no linked person. That shows an error and
        /// fails the login.
        /// </summary>
        private bool CheckPersona()
        {
            bool isOk = true;
            if(GlobalValues.TokenUsuario.Erp.PersonaAsociada == 0)
            {
                _dialogService.ShowError(AppResource.UsuarioSinPersona);
                isOk = false;
            }

            return isOk;
        }
    }
}
