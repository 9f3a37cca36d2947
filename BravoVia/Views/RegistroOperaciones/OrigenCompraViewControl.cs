/*
 * Builds, in code, a view for choosing the purchases an operation draws from: a list of purchase
 * lines whose header holds a purchase searcher, the picked purchase's details, and origin and
 * destination totals. The searcher writes IdCompra through a two-way binding, and each assignment
 * fetches that purchase from the web service behind a busy overlay, then fills the detail labels
 * through CurrentCompraX. The add button turns the loaded purchase into a line of the list bound
 * through CompraList, records it in Lista to reject repeats by Id, and adds its units to
 * CantidadOrigen. A row's delete button reverses those steps.
 */
using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Model.EntidadesXamarin.Operaciones;
using BravoVia.Controls;
using BravoVia.Extensions;
using BravoVia.Resources;
using BravoVia.Services.WebService;
using BravoVia.ViewModels.Buscadores;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    /// <summary>
    ///     Control asociado a la vista del origen de la compra.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrigenCompraViewControl : ContentView
    {
        #region Attributes

        protected readonly Rendara.XamarinDialogServiceBase.IDialogService _dialogService;
        private readonly IWebService _webservice;
        private int? _idCompra;
        private string _codigoProducto;
        /// <summary>
        /// The purchase fetched for the current IdCompra, or null when none is loaded;
        /// AddOperacionItem and ConvertOpCompra read it.
        /// </summary>
        private OperacionesCompraXEntity _currentCompraX;
        /// <summary>
        /// Purchases added through the button; Repetido compares their Ids to reject a second add
        /// of the same purchase, and BtnBorrar removes entries by Id.
        /// </summary>
        private List<OperacionesCompraXEntity> _lista = new List<OperacionesCompraXEntity>();
        private Grid LayoutRoot;
        private ListView listaCompra;
        private Grid selectedCompra;
        private Label lblProducto;
        private Label lblFecha;
        private Label lblSerie;
        private Label lblCuenta;
        private Label lblPrecio;
        private Button anadirEnvaseButton;
        private Image downButton;
        /// <summary>
        /// Busy overlay that InitOcupado shows over the list while a purchase loads.
        /// </summary>
        private StackLayout busySl;
        private ActivityIndicator busyIndicator;
        private Label busyMessage;


        #endregion Attributes

        #region Properties

        public static readonly BindableProperty CompraListProperty =
                BindableProperty.Create(
                propertyName: nameof(CompraList),
                returnType: typeof(IList<OperacionCompraEntity>),
                declaringType: typeof(OrigenCompraViewControl),
                defaultValue: new List<OperacionCompraEntity>(),
                propertyChanged: CompraListChanged);

        public IList<OperacionCompraEntity> CompraList
        {
            get => (IList<OperacionCompraEntity>)GetValue(CompraListProperty);
            set => SetValue(CompraListProperty, value);
        }

        /// <summary>
        /// This callback is the only place listaCompra gets its ItemsSource, and Xamarin.Forms
        /// raises it only when CompraList changes value, so the list shows nothing until a caller
        /// sets CompraList. The add and delete handlers later cast ItemsSource back to this list
        /// type and change it in place.
        /// </summary>
        private static void CompraListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OrigenCompraViewControl)bindable).listaCompra.ItemsSource = (IList<OperacionCompraEntity>)newValue;
        }

        /// <summary>
        /// A plain property rather than a bindable one; the searcher's two-way binding writes it,
        /// and every assignment, even of the same value, starts LoadCompra.
        /// </summary>
        public int? IdCompra
        {
            get => _idCompra;
            set
            {
                _idCompra = value;
                OnPropertyChanged(nameof(IdCompra));
                LoadCompra();
            }
        }

        /// <summary>
        /// Text shown in the searcher; the add button, the arrow image and the detail labels bind
        /// their visibility to it through the VisibilityAddButton converter.
        /// </summary>
        public string CodigoProducto
        {
            get => _codigoProducto;
            set
            {
                _codigoProducto = value;
                OnPropertyChanged(nameof(CodigoProducto));
            }
        }

        /// <summary>
        /// Assigning a purchase refreshes the detail labels through LoadData; assigning null leaves
        /// them as they were.
        /// </summary>
        public OperacionesCompraXEntity CurrentCompraX
        {
            get => _currentCompraX;
            set
            {
                _currentCompraX = value;
                OnPropertyChanged(nameof(CurrentCompraX));
                LoadData();
            }
        }

        public List<OperacionesCompraXEntity> Lista
        {
            get => _lista;
            set
            {
                _lista = value;
                OnPropertyChanged(nameof(Lista));
            }
        }

        public static readonly BindableProperty CantidadOrigenProperty =
            BindableProperty.Create(
            propertyName: nameof(CantidadOrigen),
            returnType: typeof(int),
            declaringType: typeof(OrigenCompraViewControl),
            defaultValue: 0);

        /// <summary>
        /// Running total of units from the lines added here; ConvertOpCompra adds each line's units
        /// and BtnBorrar subtracts them.
        /// </summary>
        public int CantidadOrigen
        {
            get => (int)GetValue(CantidadOrigenProperty);
            set => SetValue(CantidadOrigenProperty, value);
        }

        public static readonly BindableProperty CantidadDestinoProperty =
            BindableProperty.Create(
            propertyName: nameof(CantidadDestino),
            returnType: typeof(int),
            declaringType: typeof(OrigenCompraViewControl),
            defaultValue: 0);

        public int CantidadDestino
        {
            get => (int)GetValue(CantidadDestinoProperty);
            set => SetValue(CantidadDestinoProperty, value);
        }

        #endregion Properties

        #region Constructor

        public OrigenCompraViewControl()
        {
            // Builds the controls first, because the binding context, the command and the tap
            // handler below all use them.
            InitializeComponent();
            // Bindings in the tree, including the header inside the ListView, resolve against this
            // control, so the searcher's two-way bindings write CodigoProducto and IdCompra here;
            // item cells instead get their row's item as context.
            LayoutRoot.BindingContext = this;
            _webservice = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<IWebService>();
            _dialogService = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<Rendara.XamarinDialogServiceBase.IDialogService>();
            CreateCommands();

            listaCompra.ItemTapped += ListaCompra_ItemTapped;
        }

        private void ListaCompra_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var list = sender as ListView;
            if (list != null)
            {
                // Clearing the selection after each tap keeps no row highlighted.
                list.SelectedItem = null;
            }
        }

        #endregion Constructor

        /// <summary>
        /// Both listaCompra and the busy overlay sit in the single cell of LayoutRoot, and the
        /// overlay is added last, so it draws above the list. The header stacks the searcher label,
        /// the searcher and selectedCompra. selectedCompra's six rows hold the five detail labels
        /// and a grid of origin and destination quantities, where the save button and arrow image
        /// share the destination column's second row with the destination total.
        /// </summary>
        private void InitializeComponent() {
            LayoutRoot = new Grid();
            listaCompra = new ListView(ListViewCachingStrategy.RecycleElement);
            selectedCompra = new Grid();
            lblProducto = new Label();
            lblFecha = new Label();
            lblSerie = new Label();
            lblCuenta = new Label();
            lblPrecio = new Label();
            anadirEnvaseButton = new Button();
            downButton = new Image();
            busySl = new StackLayout();
            busyIndicator = new ActivityIndicator();
            busyMessage = new Label();

            INameScope nameScope = NameScope.GetNameScope(this);
            if (nameScope == null) {
                nameScope = new NameScope();
            }
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "LayoutRoot", LayoutRoot);
            RegisterElementName(nameScope, "listaCompra", listaCompra);
            RegisterElementName(nameScope, "selectedCompra", selectedCompra);
            RegisterElementName(nameScope, "lblProducto", lblProducto);
            RegisterElementName(nameScope, "lblFecha", lblFecha);
            RegisterElementName(nameScope, "lblSerie", lblSerie);
            RegisterElementName(nameScope, "lblCuenta", lblCuenta);
            RegisterElementName(nameScope, "lblPrecio", lblPrecio);
            RegisterElementName(nameScope, "anadirEnvaseButton", anadirEnvaseButton);
            RegisterElementName(nameScope, "downButton", downButton);
            RegisterElementName(nameScope, "busySl", busySl);
            RegisterElementName(nameScope, "busyIndicator", busyIndicator);
            RegisterElementName(nameScope, "busyMessage", busyMessage);

            LayoutRoot.VerticalOptions = LayoutOptions.FillAndExpand;
            LayoutRoot.HorizontalOptions = LayoutOptions.FillAndExpand;

            listaCompra.HasUnevenRows = true;
            listaCompra.Margin = new Thickness(10);
            listaCompra.IsVisible = true;
            listaCompra.VerticalOptions = LayoutOptions.FillAndExpand;
            listaCompra.HorizontalOptions = LayoutOptions.FillAndExpand;

            // Cabecera de la lista: buscador de compras y detalle de la compra seleccionada
            Grid cabeceraGrid = new Grid();
            cabeceraGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cabeceraGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cabeceraGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Label buscadorLabel = new Label();
            buscadorLabel.Text = Translate("BuscadorCompras");
            buscadorLabel.Style = (Style)FindStaticResource("StartMainListViewLabelWithColor");
            Grid.SetRow(buscadorLabel, 0);
            cabeceraGrid.Children.Add(buscadorLabel);

            CustomSearcher buscadorCompra = new CustomSearcher();
            buscadorCompra.SetBinding(CustomSearcher.DisplayValueProperty, new Binding("CodigoProducto", BindingMode.TwoWay));
            buscadorCompra.SetValue(CustomSearcher.ViewModelListTypeProperty, typeof(BuscadorCompraEnvaseViewModel));
            buscadorCompra.SetBinding(CustomSearcher.EditValueProperty, new Binding("IdCompra", BindingMode.TwoWay));
            Grid.SetRow(buscadorCompra, 1);
            buscadorCompra.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            buscadorCompra.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            cabeceraGrid.Children.Add(buscadorCompra);

            Grid.SetRow(selectedCompra, 2);
            selectedCompra.HorizontalOptions = LayoutOptions.FillAndExpand;
            selectedCompra.VerticalOptions = LayoutOptions.FillAndExpand;
            for (int i = 0; i < 6; i++) {
                selectedCompra.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            AddDetalleCompraLabel(lblProducto, 0);
            AddDetalleCompraLabel(lblFecha, 1);
            AddDetalleCompraLabel(lblSerie, 2);
            AddDetalleCompraLabel(lblCuenta, 3);
            AddDetalleCompraLabel(lblPrecio, 4);

            // Cantidades de origen y destino
            Grid cantidadesGrid = new Grid();
            Grid.SetRow(cantidadesGrid, 5);
            cantidadesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            cantidadesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(23) });
            cantidadesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            cantidadesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            cantidadesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cantidadesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Grid.SetRow(anadirEnvaseButton, 1);
            Grid.SetColumn(anadirEnvaseButton, 3);
            anadirEnvaseButton.HorizontalOptions = LayoutOptions.End;
            anadirEnvaseButton.VerticalOptions = LayoutOptions.Start;
            anadirEnvaseButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", BindingMode.OneWay, (IValueConverter)FindStaticResource("VisibilityAddButton")));
            anadirEnvaseButton.Style = (Style)FindStaticResource("AceptButton");
            anadirEnvaseButton.BackgroundColor = Color.Transparent;
            anadirEnvaseButton.TextColor = (Color)FindStaticResource("Verde");
            anadirEnvaseButton.Text = Translate("GuardarCompra");
            anadirEnvaseButton.Padding = new Thickness(5, 0);
            anadirEnvaseButton.Margin = new Thickness(0, 0, 18, 0);
            cantidadesGrid.Children.Add(anadirEnvaseButton);

            Grid.SetRow(downButton, 1);
            Grid.SetColumn(downButton, 3);
            downButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", BindingMode.OneWay, (IValueConverter)FindStaticResource("VisibilityAddButton")));
            downButton.Source = LoadImage(((FileImageSource)FindStaticResource("down")).File);
            downButton.WidthRequest = 20;
            downButton.HeightRequest = 20;
            downButton.Margin = new Thickness(0, 0, 5, 0);
            downButton.Aspect = Aspect.AspectFit;
            downButton.VerticalOptions = LayoutOptions.Center;
            downButton.HorizontalOptions = LayoutOptions.End;
            cantidadesGrid.Children.Add(downButton);

            Label origenLabel = new Label();
            Grid.SetColumn(origenLabel, 0);
            Grid.SetRow(origenLabel, 0);
            origenLabel.Text = Translate("Origen");
            origenLabel.Style = (Style)FindStaticResource("StartMainListViewLabelWithColor");
            cantidadesGrid.Children.Add(origenLabel);

            Label destinoLabel = new Label();
            Grid.SetColumn(destinoLabel, 3);
            Grid.SetRow(destinoLabel, 0);
            destinoLabel.Text = Translate("Destino");
            destinoLabel.Style = (Style)FindStaticResource("StartMainListViewLabelWithColor");
            destinoLabel.Margin = new Thickness(0, 3, 3, 3);
            cantidadesGrid.Children.Add(destinoLabel);

            Image siguienteImage = new Image();
            siguienteImage.Source = LoadImage(((FileImageSource)FindStaticResource("next")).File);
            Grid.SetColumn(siguienteImage, 1);
            Grid.SetRow(siguienteImage, 0);
            siguienteImage.Margin = new Thickness(0, 3, 3, 3);
            cantidadesGrid.Children.Add(siguienteImage);

            Label cantidadOrigenLabel = new Label();
            Grid.SetColumn(cantidadOrigenLabel, 0);
            Grid.SetRow(cantidadOrigenLabel, 1);
            cantidadOrigenLabel.SetBinding(Label.TextProperty, new Binding("CantidadOrigen"));
            cantidadOrigenLabel.HorizontalTextAlignment = TextAlignment.Center;
            cantidadOrigenLabel.Style = (Style)FindStaticResource("StartMainListViewLabelWithColor");
            cantidadesGrid.Children.Add(cantidadOrigenLabel);

            Label cantidadDestinoLabel = new Label();
            Grid.SetColumn(cantidadDestinoLabel, 3);
            Grid.SetRow(cantidadDestinoLabel, 1);
            cantidadDestinoLabel.SetBinding(Label.TextProperty, new Binding("CantidadDestino"));
            cantidadDestinoLabel.HorizontalTextAlignment = TextAlignment.Center;
            cantidadDestinoLabel.Style = (Style)FindStaticResource("StartMainListViewLabelWithColor");
            cantidadesGrid.Children.Add(cantidadDestinoLabel);

            selectedCompra.Children.Add(cantidadesGrid);
            cabeceraGrid.Children.Add(selectedCompra);
            listaCompra.Header = cabeceraGrid;

            listaCompra.ItemTemplate = new DataTemplate(CrearCeldaOrigenCompra);
            LayoutRoot.Children.Add(listaCompra);

            busySl.Orientation = StackOrientation.Vertical;
            busySl.IsVisible = false;
            busyIndicator.HorizontalOptions = LayoutOptions.Center;
            busyIndicator.VerticalOptions = LayoutOptions.Center;
            busyIndicator.IsVisible = false;
            busyIndicator.IsRunning = false;
            busySl.Children.Add(busyIndicator);
            busySl.Children.Add(busyMessage);
            LayoutRoot.Children.Add(busySl);

            this.Content = LayoutRoot;
        }

        /// <summary>
        /// Puts a detail label in the given row of selectedCompra and shows or hides it with
        /// CodigoProducto through the same converter as the add button.
        /// </summary>
        private void AddDetalleCompraLabel(Label label, int row) {
            Grid.SetRow(label, row);
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", BindingMode.Default, (IValueConverter)FindStaticResource("VisibilityAddButton")));
            label.Style = (Style)FindStaticResource("StartMainListViewLabelWithColor");
            selectedCompra.Children.Add(label);
        }

        /// <summary>
        /// Looks in this control's own resources first, then in the application's; the application
        /// dictionary's indexer throws KeyNotFoundException when the key is in neither.
        /// </summary>
        private object FindStaticResource(string key) {
            object value;
            if (Resources.TryGetValue(key, out value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Resolves a localized text by running TranslateExtension directly with no service
        /// provider.
        /// </summary>
        private static string Translate(string key) {
            TranslateExtension extension = new TranslateExtension();
            extension.Text = key;
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        /// <summary>
        /// Resolves an image source the same way, through ImageResourceExtension with no service
        /// provider.
        /// </summary>
        private static ImageSource LoadImage(string source) {
            ImageResourceExtension extension = new ImageResourceExtension();
            extension.Source = source;
            return (ImageSource)((IMarkupExtension)extension).ProvideValue(null);
        }

        /// <summary>
        /// Registers the element under its name and copies that name into StyleId unless one is
        /// already set.
        /// </summary>
        private static void RegisterElementName(INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Builds each row for the DataTemplate; the ListView gives each cell its
        /// OperacionCompraEntity as binding context, so the label paths name that entity's
        /// properties. With RecycleElement a cell is reused for other items, which is why the
        /// delete handler reads the item from the button's binding context at click time.
        /// </summary>
        private ViewCell CrearCeldaOrigenCompra()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4)
            };
            // Four fixed rows of 30 units each sit beside a 40-unit column that holds the delete
            // button.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            grid.Children.Add(CrearEtiqueta("Producto", 0));
            grid.Children.Add(CrearEtiqueta("CuentaNombre", 1));
            grid.Children.Add(CrearEtiqueta("Serie", 2));
            grid.Children.Add(CrearEtiqueta("PrecioUnitario", 3));

            var btnBorrar = new ImageButton
            {
                StyleId = "btnBorrar",
                Style = ObtenerEstilo("DeleteItem")
            };
            Grid.SetColumn(btnBorrar, 1);
            // Spanning all four rows keeps the delete button vertically alongside the whole entry
            // rather than one line.
            Grid.SetRowSpan(btnBorrar, 4);
            btnBorrar.Clicked += BtnBorrar_Clicked;
            grid.Children.Add(btnBorrar);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Creates a label in the given row of column 0, bound to the row item's property at the
        /// path ruta.
        /// </summary>
        private Label CrearEtiqueta(string ruta, int fila)
        {
            var etiqueta = new Label();
            Grid.SetRow(etiqueta, fila);
            etiqueta.SetBinding(Label.TextProperty, new Binding(ruta));
            etiqueta.Style = ObtenerEstilo("EditViewLabel");
            return etiqueta;
        }

        /// <summary>
        /// Same lookup order as FindStaticResource, with the result cast to Style.
        /// </summary>
        private Style ObtenerEstilo(string clave)
        {
            if (Resources != null && Resources.TryGetValue(clave, out object estilo))
                return (Style)estilo;
            return (Style)Application.Current.Resources[clave];
        }

        private void LoadData()
        {
            if (CurrentCompraX != null)
            {
                lblCuenta.Text = CurrentCompraX.CuentaString;
                // Two-digit day and month and a four-digit year, separated by dashes.
                lblFecha.Text = CurrentCompraX.Fecha.ToString("dd-MM-yyyy");
                lblPrecio.Text = CurrentCompraX.PrecioString;
                lblProducto.Text = CurrentCompraX.ProductoString;
                lblSerie.Text = CurrentCompraX.SerieString;
            }
        }

        /// <summary>
        /// Runs on every IdCompra assignment, including setting it to null, where HayCompra skips
        /// the call and only the overlay flickers.
        /// </summary>
        private async void LoadCompra()
        {
            try
            {
                // The overlay is shown before the await and hidden in finally, so it comes down
                // even when the call throws.
                InitOcupado(AppResource.Cargando);

                if (HayCompra())
                {
                    // Only the first returned purchase is kept; an empty result, or the null a
                    // failed call answers, sets CurrentCompraX to null, which leaves the detail
                    // labels as they were. A reply for an IdCompra changed meanwhile is dropped.
                    var idCompra = IdCompra;
                    IEnumerable<OperacionesCompraXEntity> compras = await _webservice.GetCompraEnvaseById(IdCompra.Value, string.Empty, string.Empty); 
                    if (idCompra == IdCompra) CurrentCompraX = compras?.FirstOrDefault();
                }
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Needs anadirEnvaseButton to exist, so it runs after InitializeComponent.
        /// </summary>
        public void CreateCommands()
        {
            anadirEnvaseButton.Command = new Command(AddOperacionItem);
        }

        private void AddOperacionItem(object obj)
        {
            // Appended before the checks so that Repetido compares the candidate with the
            // purchases added earlier.
            Lista.Add(CurrentCompraX);
            // Order matters here: Repetido runs only when a purchase is loaded, so no null entry
            // reaches its Id grouping.
            if (!HayCompra() || CurrentCompraX == null || Repetido())
            {
                _dialogService.ShowError(AppResource.CompraRepetida);
                // The list holds the just-picked purchase as its last entry, so dropping the last
                // item undoes only that pick. The same message is shown when no id is selected or
                // its purchase is not loaded.
                Lista.RemoveAt(Lista.Count - 1);
                return;
            }

            ((IList<OperacionCompraEntity>)listaCompra.ItemsSource).Add(ConvertOpCompra());
            // Clears the searcher text, the id and the loaded purchase so the next pick starts
            // empty.
            ResetData();
        }

        private void ResetData()
        {
            CodigoProducto = string.Empty;
            IdCompra = null;
            CurrentCompraX = null;
        }

        private bool HayCompra()
        {
            return IdCompra.HasValue;
        }

        /// <summary>
        /// True when some Id occurs twice. For Ids 5, 7, 5 there are two groups against three
        /// entries, so the result is true.
        /// </summary>
        private bool Repetido()
        {
            return Lista.GroupBy(oe => oe.Id).ToList().Count() != Lista.Count();

        }

        /// <summary>
        /// Copies the loaded purchase into a list line and keeps its Id as IdDetalleCompra so
        /// BtnBorrar can find it in Lista again. It also adds the units to CantidadOrigen, so it
        /// must run exactly once per accepted line.
        /// </summary>
        private OperacionCompraEntity ConvertOpCompra()
        {
            var operacion = new OperacionCompraEntity();

            operacion.FechaCompra = CurrentCompraX.Fecha;
            operacion.NumeroCompra = CurrentCompraX.NCompra;
            operacion.NFactura = CurrentCompraX.NFactura;
            operacion.CuentaNombre = CurrentCompraX.Cuenta;
            operacion.Producto = CurrentCompraX.Producto;
            operacion.Unidades = CurrentCompraX.Unidades;
            operacion.IdDetalleCompra = CurrentCompraX.Id;
            operacion.Serie = CurrentCompraX.Serie;
            operacion.PrecioUnitario = CurrentCompraX.Precio;

            CantidadOrigen += (int)CurrentCompraX.Unidades;

            return operacion;
        }

        private void BtnBorrar_Clicked(object sender, EventArgs e)
        {
            // The tapped row's index in the bound ItemsSource gives the removed line; Lista only
            // holds the purchases added here, so a line loaded with the operation has no entry there.
            int index = ((IList<OperacionCompraEntity>)listaCompra.ItemsSource).IndexOf((OperacionCompraEntity)((ImageButton)sender).BindingContext);

            // The tapped item; its IdDetalleCompra links it back to the Lista entry with the same
            // Id.
            var removeEntityX = ((IList<OperacionCompraEntity>)listaCompra.ItemsSource)[index];
            Lista.RemoveAll(w => w.Id == removeEntityX.IdDetalleCompra);
            // Undoes what ConvertOpCompra added for this line.
            CantidadOrigen -= (int)removeEntityX.Unidades;

            ((IList<OperacionCompraEntity>)listaCompra.ItemsSource).Remove((OperacionCompraEntity)((ImageButton)sender).BindingContext);

            // Drops the current pick; this assignment runs LoadCompra as well.
            IdCompra = null;
            CurrentCompraX = null;
        }

        /// <summary>
        /// Undoes InitOcupado: hides the overlay, stops the indicator, clears its message and
        /// restores the list's full opacity.
        /// </summary>
        private void FinishOcupado()
        {
            busySl.IsVisible = false;
            busyIndicator.IsVisible = false;
            busyIndicator.IsRunning = false;
            busyMessage.Text = string.Empty;

            listaCompra.Opacity = 1;
        }

        /// <summary>
        /// Dims the list to 20 percent opacity and shows the running indicator with the given
        /// message over it.
        /// </summary>
        private void InitOcupado(string cargando)
        {
            busyIndicator.IsVisible = true;
            busyIndicator.IsRunning = true;
            busyMessage.Text = cargando;
            listaCompra.Opacity = 0.2;
            busySl.IsVisible = true;
        }
    }
}
