/*
 * Holds the injected MenuViewModel for the main page, and on init navigates straight to
 * InitialViewModel.
 */
using Rendara.XamarinViewModels;
using System.Threading.Tasks;

namespace BravoVia.ViewModels
{
    public class MainViewModel : ViewModelBase
    {

        private MenuViewModel _menuViewModel;

        public MainViewModel(MenuViewModel menuViewModel)
        {
            _menuViewModel = menuViewModel;
        }

        public MenuViewModel MenuViewModel
        {
            get { return _menuViewModel;}
            set
            {
                _menuViewModel = value;
                OnPropertyChanged("MenuViewModel");
            }
        }

        /// <summary>
        /// The navigation data is ignored.
        /// </summary>
        public async override Task InitAsync(object data)
        {
            await _navigationService.NavigateToAsync<InitialViewModel>(true);

        }
    }
}
