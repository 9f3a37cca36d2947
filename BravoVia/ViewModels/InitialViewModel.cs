/*
 * Builds the main menu when the page initialises and handles menu selections. Items come from
 * IMenuService, and two fixed entries are appended: configuration, which opens OpcionesViewModel,
 * and logout, which has no page type. SelectMenu recognises logout by comparing the item's name
 * with the localised text. It navigates to PageType for other items. Logout asks for confirmation,
 * calls the web service, and on success returns to the start page.
 */
using Rendara.XamarinViewModels;
using BravoVia.Resources;
using BravoVia.ViewModels.Opciones;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ControlsNuGet = Rendara.ControlsNuGet.Model;
using BravoVia.Services.WebService;
using BravoVia.Services;


namespace BravoVia.ViewModels
{
    public class InitialViewModel : ViewModelBase
    {
        private readonly IMenuService _menuService;
        
        private ObservableCollection<ControlsNuGet.CustomMenuItem> _menu;
        private IWebService _webService;

        public ObservableCollection<ControlsNuGet.CustomMenuItem> Menu
        {
            get => _menu;
            set
            {
                _menu = value;
                OnPropertyChanged("Menu");
            }
        }

        public ICommand SelectMenuCommand { get; set; }
        public InitialViewModel(IMenuService menuService, IWebService webService)
        {
            _menuService = menuService;
            _webService = webService;
        }
        protected override void CreateCommands()
        {
            base.CreateCommands();
            SelectMenuCommand = new Command(SelectMenu);
        }

        /// <summary>
        /// The menu is built only after the base initialisation has completed.
        /// </summary>
        public override async Task InitAsync(object navigationData)
        {
            await base.InitAsync(navigationData);
            LoadMenu();
        }

        private void LoadMenu()
        {
            Menu = _menuService.LoadMenu();
            // Icon file names are read from application resources by key; the FileImageSource is
            // converted to its file name string before the lookup. The logout entry gets a null
            // page type, so only the name check in SelectMenu handles it.
            Menu.Add(new ControlsNuGet.CustomMenuItem(AppResource.Configuracion, typeof(OpcionesViewModel), Rendara.XamarinResources.ImageResource.BaseImageResourceExtension.GetImage((string)(FileImageSource)Application.Current.Resources["blueConfig"])));
            Menu.Add(new ControlsNuGet.CustomMenuItem(AppResource.CerrarSesion, null, Rendara.XamarinResources.ImageResource.BaseImageResourceExtension.GetImage((string)(FileImageSource)Application.Current.Resources["logout"])));
        }


        /// <summary>
        /// Anything that is not a CustomMenuItem is ignored. An item that is neither logout nor has
        /// a page type does nothing.
        /// </summary>
        public async void SelectMenu(object obj)
        {
            var option = obj as ControlsNuGet.CustomMenuItem;
            if (option == null)
            {
                return;
            }

            // Logout is matched by its localised name, so any item carrying that exact text is
            // treated as logout.
            if (option.Name == AppResource.CerrarSesion)
            {
                await Logout();
                return;
            }
            else if (option.PageType != null)
            {
                try
                {
                    InitOcupado(AppResource.Cargando);
                    await _navigationService.NavigateToAsync(option.PageType, true);
                }
                finally
                {
                    FinishOcupado();
                }
            }
        }

        /// <summary>
        /// Does nothing if the user declines. The busy indicator wraps only the service call. If
        /// LogOut throws, the exception leaves through finally and the lines below are skipped,
        /// which is why isClosed is always assigned before it is read. A false result shows an
        /// error and stays on the menu.
        /// </summary>
        private async Task Logout()
        {
            if (!await _dialogService.ConfirmationAction(AppResource.PreguntaCierreSesion, AppResource.CerrarSesion))
            {
                return;
            }
            bool isClosed;
            try
            {
                InitOcupado(AppResource.CerrarSesion);
                isClosed = await _webService.LogOut();
            }
            finally
            {
                FinishOcupado();
            }

            if (isClosed)
            {
                try
                {
                    InitOcupado(AppResource.Cargando);
                    await _navigationService.NavigateToStart();
                }
                finally
                {
                    FinishOcupado();
                }
            }
            else
            {
                _dialogService.ShowError(AppResource.ErrorCerrandoSesion, true);
            }
        }
    }
}
