/*
 * View model bases for the navigation flow. ViewModelBase takes the navigation and dialog services
 * from Locator, builds commands and keeps a nested busy counter. ViewModelCrud<T> loads or creates
 * the entity being edited. ViewModelHeavyList<T, VM> runs searches and routes the picked item. A
 * list opened with the SELECTION_MODE parameter reports the pick through MessagingCenter with
 * SELECTED_ITEM and goes back; otherwise it opens the item's form through VM. Busy and BusyMessage
 * are the shared state that pages bind to while work runs.
 */
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinLogBase;
using Rendara.XamarinViewModelsBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rendara.XamarinViewModels
{
    /// <summary>
    /// Mensajes de MessagingCenter entre buscadores, formularios y controles.
    /// </summary>
    public static class NavigatorCustomMessageBase
    {
        public const string SAVED_ITEM = "SAVED_ITEM";
        public const string SELECTED_ITEM = "SELECTED_ITEM";
    }

    /// <summary>
    /// Nombres de los parámetros de navegación.
    /// </summary>
    public static class NavigatorCustomParamsBase
    {
        public const string SELECTION_MODE = "SELECTION_MODE";
    }

    /// <summary>
    /// Base de los view models: servicios de navegación y diálogos, comandos creados antes de enlazar la
    /// página y estado ocupado anidable.
    /// </summary>
    public abstract class ViewModelBase : IViewModelBase, INotifyPropertyChanged
    {
        protected INavigationService _navigationService;
        protected IDialogService _dialogService;

        /// <summary>
        /// Depth of the InitOcupado calls that are still open; Busy is true while it is above zero.
        /// </summary>
        private int _ocupado;
        private string _mensajeOcupado;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Busy => _ocupado > 0;

        public string BusyMessage => _mensajeOcupado;

        protected ViewModelBase()
        {
            _navigationService = Locator.Instance.Resolve<INavigationService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();
            // Runs before any subclass constructor body, so an override can't rely on fields that
            // body sets.
            CreateCommands();
        }

        protected virtual void CreateCommands()
        {
        }

        public virtual Task InitAsync(object navigationData)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Both longer overloads drop their extra arguments and forward to the virtual one-argument
        /// InitAsync, so overriding that one covers every entry point.
        /// </summary>
        public Task InitAsync(object navigationData, object parameter2)
        {
            return InitAsync(navigationData);
        }

        public Task InitAsync(object navigationData, object parameter2, string mensaje)
        {
            return InitAsync(navigationData);
        }

        public virtual void OnAppearing(object parameter)
        {
        }

        public virtual void OnDisappearing()
        {
        }

        public virtual void Dispose()
        {
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void InitOcupado(string message = null)
        {
            _ocupado++;
            // Each call replaces the message, so with nested calls the latest one shows;
            // FinishOcupado leaves the message in place.
            _mensajeOcupado = message ?? XamarinDialogService.ConfigValues.LoadingDefaultMessage;
            OnPropertyChanged(nameof(BusyMessage));
            OnPropertyChanged(nameof(Busy));
        }

        /// <summary>
        /// Cada llamada cierra un InitOcupado; las sobrantes no bajan de cero.
        /// </summary>
        protected void FinishOcupado()
        {
            if (_ocupado > 0)
                _ocupado--;
            OnPropertyChanged(nameof(Busy));
        }
    }

    /// <summary>
    /// View model de una entidad: ProcessData, LoadEntity con el parámetro si lo hay, y PostLoadEntity.
    /// Sin entidad cargada se crea una nueva.
    /// </summary>
    public abstract class ViewModelCrud<T> : ViewModelBase, IViewModelCrud where T : EntidadDominioBaseConId, new()
    {
        private T _entity;

        public T Entity
        {
            get => _entity;
            set
            {
                _entity = value;
                OnPropertyChanged();
            }
        }

        public virtual Task ProcessData()
        {
            return Task.CompletedTask;
        }

        public virtual Task LoadEntity(object parameter)
        {
            return Task.CompletedTask;
        }

        public virtual Task PostLoadEntity()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// ProcessData runs first, then LoadEntity only when parameter is non-null, then a new T is
        /// created if Entity is still null, so PostLoadEntity always sees an entity. The finally
        /// keeps the busy count balanced even when a step throws.
        /// </summary>
        public async Task InitCrud(object parameter, object parameter2, object mensaje)
        {
            InitOcupado();
            try
            {
                await ProcessData();
                if (parameter != null)
                    await LoadEntity(parameter);
                if (Entity == null)
                    Entity = new T();
                await PostLoadEntity();
            }
            finally
            {
                FinishOcupado();
            }
        }
    }

    /// <summary>
    /// Lista de búsqueda: busca con SearchCommand y, al elegir un elemento, lo devuelve a quien la
    /// abrió en modo selección o abre su ficha.
    /// </summary>
    public abstract class ViewModelHeavyList<T, VM> : ViewModelBase
        where T : class, IEntidadDominioBaseConId, ISearcherEntidad
        where VM : IViewModelCrud
    {
        private List<T> _items;
        private T _selectedItem;
        private bool _modoSeleccion;

        protected abstract Task<List<T>> SearchItems();

        protected virtual string CargandoMessage => null;

        /// <summary>
        /// Cap on shown results: a search that returns 150 rows shows the first 100 and calls
        /// ShowNumeroItemsSuperadoMessage.
        /// </summary>
        protected virtual int NumberOfRegisters => 100;

        /// <summary>
        /// Empieza vacío, como el texto de una barra de búsqueda.
        /// </summary>
        public string SearchText { get; set; } = string.Empty;

        public ICommand SearchCommand { get; private set; }

        public List<T> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged();
            }
        }

        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                OnPropertyChanged();
                // Only a non-null value routes the pick; Seleccionar resets the selection through
                // the field, not through this setter.
                if (value != null)
                    Seleccionar(value);
            }
        }

        protected ViewModelHeavyList() : base()
        {
            SearchCommand = new Command(async () => await Buscar());
        }

        public override Task InitAsync(object navigationData)
        {
            // Selection mode needs a CustomParam named SELECTION_MODE whose Params is a boxed
            // true; the string "true" or a missing parameter leaves the list in normal mode.
            _modoSeleccion = navigationData is CustomParam param && param.ParamName == NavigatorCustomParamsBase.SELECTION_MODE && true.Equals(param.Params);
            return base.InitAsync(navigationData);
        }

        protected virtual void ShowNumeroItemsSuperadoMessage()
        {
        }

        protected virtual void ShowNoSeHanEncontradoItemsMessage()
        {
        }

        protected virtual void NavigateToSelectedItem()
        {
            // Reads SelectedItem, so it must run before Seleccionar clears it.
            _navigationService.NavigateToItemAsync(typeof(VM), SelectedItem.Id);
        }

        private async Task Buscar()
        {
            InitOcupado(CargandoMessage);
            try
            {
                // A null result is treated as an empty list, which triggers the not-found message.
                var lista = await SearchItems() ?? new List<T>();
                if (lista.Count > NumberOfRegisters)
                {
                    ShowNumeroItemsSuperadoMessage();
                    lista = lista.Take(NumberOfRegisters).ToList();
                }
                else if (lista.Count == 0)
                {
                    ShowNoSeHanEncontradoItemsMessage();
                }
                // Items is replaced as a whole, so the setter's notification is what refreshes the
                // bound list.
                Items = lista;
            }
            catch (Exception ex)
            {
                // A failed search is logged if a log manager is registered and leaves Items as it
                // was.
                Locator.Instance.Resolve<ILogManager>()?.WriteLogErr(GetType().ToString(), nameof(SearchItems), ex);
            }
            finally
            {
                FinishOcupado();
            }
        }

        private async void Seleccionar(T item)
        {
            if (_modoSeleccion)
            {
                // Sent with sender type IViewModelBase, so subscribers must subscribe with
                // <IViewModelBase, ISearcherEntidad> to receive it.
                MessagingCenter.Send<IViewModelBase, ISearcherEntidad>(this, NavigatorCustomMessageBase.SELECTED_ITEM, item);
                await _navigationService.NavigateBackAsync();
            }
            else
            {
                NavigateToSelectedItem();
            }
            // Clearing the selection and notifying lets the list drop its highlight, so tapping
            // the same row again selects it anew.
            _selectedItem = null;
            OnPropertyChanged(nameof(SelectedItem));
        }
    }
}
