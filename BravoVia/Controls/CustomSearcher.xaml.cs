/*
 * Lets the user pick an entity, keeping its integer key in EditValue and its text in DisplayValue,
 * by navigating to a list or an add view model and waiting for a MessagingCenter message back.
 * Each bindable property's change callback copies the new value into a private field or Internal*
 * property and recomputes which of the add, search and remove flags is set. The Internal*
 * properties are meant for bindings under rootLayout, whose binding context is the control itself.
 * Each navigation subscribes before it navigates. Each handler checks the sender's exact type,
 * unsubscribes, and writes both the public and the Internal* values.
 */
using Rendara.StandardEntitiesBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSearcher : ContentView
    {
        public static readonly BindableProperty AllowEditProperty = BindableProperty.Create(nameof(AllowEdit), typeof(bool), typeof(CustomSearcher), false, BindingMode.OneWay, propertyChanged: AllowEditChanged);

        public static readonly BindableProperty DisplayValueProperty = BindableProperty.Create(nameof(DisplayValue), typeof(string), typeof(CustomSearcher), null, BindingMode.OneWay, propertyChanged: DisplayValueChanged);

        /// <summary>
        /// A change raises EditValueChangeEvent with the boxed old and new values before
        /// InternalEditValue and the button flags are updated.
        /// </summary>
        public static readonly BindableProperty EditValueProperty = BindableProperty.Create(nameof(EditValue), typeof(int?), typeof(CustomSearcher), null, BindingMode.OneWay, propertyChanged: EditValueChanged);

        private readonly INavigationService _navigationService;

        public static readonly BindableProperty ViewModelListTypeProperty = BindableProperty.Create(nameof(ViewModelListType), typeof(Type), typeof(CustomSearcher), null, BindingMode.OneWay, propertyChanged: ViewModelListTypeChanged);

        public static readonly BindableProperty ViewModelAddTypeProperty = BindableProperty.Create(nameof(ViewModelAddType), typeof(Type), typeof(CustomSearcher), null, BindingMode.OneWay, propertyChanged: ViewModelAddTypeChanged);

        /// <summary>
        /// Set only by ViewModelListTypeChanged. It is the navigation target for the list, and a
        /// SELECTED_ITEM sender must have exactly this runtime type, so a subclass instance is
        /// ignored.
        /// </summary>
        private Type _viewModelListType;

        /// <summary>
        /// Whether this is null decides between add and search while no text is shown, so changing
        /// it refreshes the flags.
        /// </summary>
        private Type _viewModelAddType;

        private string _internalDisplayValue;

        private int? _internalEditValue;

        private bool _internalAllowEdit = false;

        private bool _allowAdd;

        /// <summary>
        /// Raised on every change of EditValue, including changes the control makes itself after a
        /// selection, an add or a delete.
        /// </summary>
        public event EventHandler<EditValueChangeArgs> EditValueChangeEvent;

        private bool _allowSearch;
        public bool AllowEdit
        {
            get { return (bool)GetValue(AllowEditProperty); }
            set { SetValue(AllowEditProperty, value); }
        }

        public string DisplayValue
        {
            get { return (string)GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValueProperty, value); }
        }

        public int? EditValue
        {
            get { return (int?)GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        private bool _allowRemove;

        public Type ViewModelListType
        {
            get { return (Type)GetValue(ViewModelListTypeProperty); }
            set { SetValue(ViewModelListTypeProperty, value); }
        }

        public Type ViewModelAddType
        {
            get { return (Type)GetValue(ViewModelAddTypeProperty); }
            set { SetValue(ViewModelAddTypeProperty, value); }
        }

        public bool AllowAdd
        {
            get => _allowAdd;
            set
            {
                _allowAdd = value;
                OnPropertyChanged();
            }
        }

        public bool AllowSearch
        {
            get => _allowSearch;
            set
            {
                _allowSearch = value;
                OnPropertyChanged();
            }
        }

        public bool AllowRemove
        {
            get => _allowRemove;
            set
            {
                _allowRemove = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Writing DisplayValue here fires DisplayValueChanged, which sets this property again with
        /// the same string. That second SetValue finds no change, so Xamarin.Forms skips the
        /// callback and the loop stops after one round.
        /// </summary>
        public string InternalDisplayValue
        {
            get { return _internalDisplayValue; }
            set
            {
                _internalDisplayValue = value;

                //Pasamos tmb la variable del property setteado por el usuario
                DisplayValue = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Works like InternalDisplayValue: the round trip through EditValue stops because the
        /// repeated value is equal.
        /// </summary>
        public int? InternalEditValue
        {
            get { return _internalEditValue; }
            set
            {
                _internalEditValue = value;

                //Pasamos tmb la variable del property setteado por el usuario
                EditValue = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The navigation service is resolved before InitializeComponent. Because no add type is
        /// set yet and the text is empty, the first flag pass leaves only search enabled.
        /// </summary>
        public CustomSearcher()
        {
            _navigationService = Locator.Instance.Resolve<INavigationService>();

            InitializeComponent();

            rootLayout.BindingContext = this;

            textEntry.IsEnabled = false;

            ManageButtonsVisibility();
        }

        /// <summary>
        /// The three flags always end with exactly one set. Empty or whitespace text with an add
        /// type gives add; empty text without one gives search; any other text, even when EditValue
        /// is null, gives remove.
        /// </summary>
        private void ManageButtonsVisibility()
        {
            if (String.IsNullOrWhiteSpace(InternalDisplayValue))
            {
                AllowAdd = _viewModelAddType != null;
                AllowRemove = false;
                AllowSearch = _viewModelAddType == null;
            }
            else
            {
                AllowAdd = false;
                AllowRemove = true;
                AllowSearch = false;
            }
        }

        /// <summary>
        /// Focusing the entry opens the list, just like the search button.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            NavigateToSelectListView();
        }

        /// <summary>
        /// The unsubscribe followed by subscribe leaves one handler per instance however often this
        /// runs. Subscribing before the await means a reply sent while navigation is under way is
        /// still received. The list receives a CustomParam named SELECTION_MODE whose value is
        /// true.
        /// </summary>
        private async void NavigateToSelectListView()
        {
            /*
             * Nos desubscribimos primero de todos los mensajes que pudieran haberse suscrito (podemos estar aqui invocando varias veces)
             */
            MessagingCenter.Unsubscribe<IViewModelBase, ISearcherEntidad>(this, NavigatorCustomMessageBase.SELECTED_ITEM);

            /*
             * Nos subscribimos al mensaje que nos interesa para detectar el item seleccionado
             */
            MessagingCenter.Subscribe<IViewModelBase, ISearcherEntidad>(this, NavigatorCustomMessageBase.SELECTED_ITEM, SelectedItem);

            var param = new CustomParam();
            param.ParamName = NavigatorCustomParamsBase.SELECTION_MODE;
            param.Params = true;

            await _navigationService.NavigateToAsync(_viewModelListType, param);
        }

        /// <summary>
        /// Every CustomSearcher subscribes under its own instance, so each one filters by the type
        /// it was configured with.
        /// </summary>
        private void SelectedItem(IViewModelBase sender, ISearcherEntidad selectedItem)
        {
            if (sender.GetType() != _viewModelListType)
                return;
            // Clearing the text first makes DisplayValueChanged and the flag refresh run again
            // even when the picked item shows the same text as before.
            InternalDisplayValue = string.Empty;

            //Nos desubscribimos de los mensajes que ya hemos recibido
            MessagingCenter.Unsubscribe<IViewModelBase, ISearcherEntidad>(this, NavigatorCustomMessageBase.SELECTED_ITEM);

            // EditValue is set before DisplayValue, so EditValueChangeEvent handlers see the new
            // key while DisplayValue is still empty. The Internal* assignments that follow repeat
            // equal values, so they raise no further callbacks.
            EditValue = selectedItem.EditValue;
            DisplayValue = selectedItem.DisplayValue;

            InternalEditValue = selectedItem.EditValue;
            InternalDisplayValue = selectedItem.DisplayValue;
        }

        private async void NavigateToAddView()
        {
            /*
             * Nos desubscribimos primero de todos los mensajes que pudieran haberse suscrito (podemos estar aqui invocando varias veces)
             */
            MessagingCenter.Unsubscribe<IViewModelBase, IEntidadDominioBaseConId>(this, NavigatorCustomMessageBase.SAVED_ITEM);

            /*
             * Nos subscribimos al mensaje que nos interesa para detectar cuando se ha grabado el item
             */
            MessagingCenter.Subscribe<IViewModelBase, IEntidadDominioBaseConId>(this, NavigatorCustomMessageBase.SAVED_ITEM, AddedItem);

            await _navigationService.NavigateToAsync(_viewModelAddType);
        }

        /// <summary>
        /// The handler unsubscribes before the type check, so a saved entity that fails the check
        /// still ends this subscription. The exception is then thrown inside the message callback.
        /// </summary>
        private void AddedItem(IViewModelBase sender, IEntidadDominioBaseConId addedItem)
        {
            if (sender.GetType() != _viewModelAddType)
                return;

            //Nos desubscribimos de los mensajes que ya hemos recibido
            MessagingCenter.Unsubscribe<IViewModelBase, IEntidadDominioBaseConId>(this, NavigatorCustomMessageBase.SAVED_ITEM);

            if (!(addedItem is ISearcherEntidad))
                throw new InvalidCastException("La entidad grabada debe implementar la interfaz ISearcherEntidad para utilizarse en un CustomSearcher");

            var item = addedItem as ISearcherEntidad;

            EditValue = item.EditValue;
            DisplayValue = item.DisplayValue;

            InternalEditValue = item.EditValue;
            InternalDisplayValue = item.DisplayValue;
        }

        private static void AllowEditChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CustomSearcher;

            if (control == null)
                return;

            control._internalAllowEdit = (bool)newValue;
            control.ManageButtonsVisibility();
        }

        private static void DisplayValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CustomSearcher;

            if (control == null)
                return;

            // "as string" yields null for a null value. The setter writes the same value back to
            // DisplayValue, which is a no-op.
            control.InternalDisplayValue = newValue as string;
            control.ManageButtonsVisibility();
        }

        private static void EditValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CustomSearcher;

            if (control == null)
                return;

            control.EditValueChangeEvent?.Invoke(control, new EditValueChangeArgs() { NewValue = newValue, OldValue = oldValue });
            // A boxed int becomes its int? value, and null stays null.
            control.InternalEditValue = newValue as int?;
            control.ManageButtonsVisibility();
        }

        private static void ViewModelListTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CustomSearcher;

            if (control == null)
                return;

            // The flags are not refreshed here, because they depend only on the add type and the
            // display text.
            control._viewModelListType = newValue as Type;
        }

        private static void ViewModelAddTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CustomSearcher;

            if (control == null)
                return;

            control._viewModelAddType = newValue as Type;
            control.ManageButtonsVisibility();
        }

        private void searchButton_Tapped(object sender, EventArgs e)
        {
            NavigateToSelectListView();
        }

        private void addButton_Tapped(object sender, EventArgs e)
        {
            NavigateToAddView();
        }

        /// <summary>
        /// EditValue is cleared first, so EditValueChangeEvent reports the old key. Setting the
        /// empty text then moves the flags back to add or search, depending on whether an add type
        /// is set.
        /// </summary>
        private void deleteButton_Tapped(object sender, EventArgs e)
        {
            // Limpiamos los valores
            EditValue = null;
            DisplayValue = string.Empty;
            InternalEditValue = null;
            InternalDisplayValue = string.Empty;
        }
    }
}
