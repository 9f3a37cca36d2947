/*
 * Backs the side menu. The constructor fills Menu from IMenuService and builds the Logout and
 * Configuracion commands, and InitAsync reloads Menu on each navigation init. Picking an item goes
 * through the SelectedMenu setter, which navigates and then clears the selection. Logout asks for
 * confirmation, calls the web service under a busy indicator, and then either goes to the start
 * page or shows an error.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.ControlsNuGet.Model;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModels;
using Newtonsoft.Json.Linq;
using BravoVia.Resources;
using BravoVia.Services;
using BravoVia.Services.WebService;
using BravoVia.ViewModels.Opciones;
using BravoVia.ViewModels.Planificacion;
using Xamarin.Forms;

namespace BravoVia.ViewModels
{
    public class MenuViewModel : ViewModelBase
    {
        private readonly IMenuService _menuService;
        private readonly IWebService _webService;
     
        public ICommand Logout { get; set; }
        public ICommand Configuracion { get; set; }

        private ObservableCollection<CustomMenuItem> _menu;
        public ObservableCollection<CustomMenuItem> Menu
        {
            get => _menu;
            set
            {
                _menu = value;
                OnPropertyChanged("Menu");
            }
        }

        private CustomMenuItem _selectedMenu;

        public CustomMenuItem SelectedMenu
        {
            get => _selectedMenu;
            set
            {
                // Null values are dropped, so a binding that clears the selection never reaches
                // SelectMenu.
                if (value == null)
                {
                    return;
                }
                SelectMenu(value);
            }
        }


        /// <summary>
        /// Read from GlobalValues on each get, and this class raises no change notification for it,
        /// so the view shows whatever value it read when it bound.
        /// </summary>
        public string Usuario { get { return Helpers.GlobalValues.Usuario; } }
           

        public string Suscripcion { get { return Helpers.GlobalValues.Suscripcion; } }


        public MenuViewModel(IMenuService menuService, IWebService webService)
        {
            _menuService = menuService;
            _webService = webService;
            Menu = _menuService.LoadMenu();
            CreateCommands();
        }

        protected override void CreateCommands()

        {
            Logout = new Command(LogoutExecute);
            Configuracion = new Command(NavigateToOpciones);
        }

        public override async Task InitAsync(object navigationData)
        {
            await base.InitAsync(navigationData);
            Menu = _menuService.LoadMenu();
        }

        /// <summary>
        /// async void because it runs as a command handler. A cancelled confirmation ends the
        /// method before any busy state starts, and the finally block clears the busy state
        /// whatever LogOut returns.
        /// </summary>
        private async void LogoutExecute()
        {
            var isAccepted =
                await _dialogService.ConfirmationAction(AppResource.PreguntaCierreSesion, AppResource.CerrarSesion);
            if (!isAccepted)
            {
                return;
            }

            var isLogoutOk = false;
            try
            {
                InitOcupado(AppResource.CerrarSesion);
                isLogoutOk = await _webService.LogOut();

            }
            finally
            {
                FinishOcupado();
            }

            // Only a true result from LogOut navigates away. False leaves the user on the current
            // page with an error dialog.
            if (isLogoutOk)
            {
                await _navigationService.NavigateToStart();
            }
            else
            {
                _dialogService.ShowError(AppResource.ErrorCerrandoSesion, true);
            }
        }

        private async void SelectMenu(CustomMenuItem selectedMenu)
        {
            try
            {
                InitOcupado();
                // An item without a PageType skips navigation but still gets the selection reset
                // below.
                if (selectedMenu.PageType != null)
                {
                    await _navigationService.NavigateToAsync(selectedMenu.PageType);
                }


                // Writes the field directly, past the setter's null check, and raises the change
                // so the list shows no selection and the same item can be picked again.
                _selectedMenu = null;
                OnPropertyChanged(nameof(SelectedMenu));
            }
            finally
            {
                FinishOcupado();
            }
        }

        private async void NavigateToOpciones() 
        {        

            await _navigationService.NavigateToAsync<OpcionesViewModel>();
        }
    }
}
