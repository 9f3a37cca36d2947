/*
 * Lets the user pick a container, enter a quantity and lot, and add the container as an
 * OperacionEnvaseEntity line to a bound list, while keeping whole-number running totals for origin
 * and destination. The whole view is built in code and bound to the control itself. Choosing a
 * container through the searcher sets IdEnvase, which loads the container and its lot from the web
 * service and fills the summary labels through CurrentEnvase. The save button converts
 * CurrentEnvase into an operation line, looking up its warehouse by section, and appends it to the
 * ListView items, which are the EnvaseList bound property. Lista records the containers already
 * added so that repeats are refused, and each row's delete button removes the line, its share of
 * the total and its Lista entry.
 */
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using BravoVia.Controls;
using BravoVia.Extensions;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.Productos;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Services.WebService;
using BravoVia.ViewModels.Buscadores;
using BravoVia.ViewModels.Envase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BravoVia.Helpers.GlobalValues;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnvaseEnvaseViewControl : ContentView
    {
        #region "Var"

        private readonly INavigationService _navigationService;
        private readonly IWebService _webService;
        protected readonly IDialogService _dialogService;

        /// <summary>
        /// Null means no container is chosen. LoadEnvase also treats 0 as no container, although
        /// HayEnvase counts 0 as present.
        /// </summary>
        private int? _idEnvase;

        private string _codigoEnvase;

        private decimal _cantidad;

        private EnvasesEntity _currentEnvase;

        private string _loteConf;

        /// <summary>
        /// Containers already turned into lines, kept only to detect repeats. AddOperacionItem adds
        /// to it tentatively and BtnBorrar_Clicked removes from it, so it stays in step with the
        /// visible lines.
        /// </summary>
        private List<EnvasesEntity> _lista = new List<EnvasesEntity>();

        private string _nombreProducto;

        private ProductoAgricolaEntity _currentProducto;

        private int? _idProducto;

        /// <summary>
        /// View elements created by InitializeComponent. They are null until it runs, so nothing
        /// that touches them may run before the constructor has called it.
        /// </summary>
        private Grid LayoutRoot;
        private ListView listaEnvase;
        private CustomSearcher envaseSearcher;
        private Entry entryCantidad;
        private Entry entryLote;
        private CustomSearcher productoSearcher;
        private Label labelProducto;
        private Label labelCantidad;
        private Label labelLote;
        private Button fichaEnvaseButton;
        private Button anadirEnvaseButton;
        private Image downButton;
        private StackLayout busySl;
        private ActivityIndicator busyIndicator;
        private Label busyMessage;

        #endregion "Var"

        #region "CTOR"

        public EnvaseEnvaseViewControl()
        {
            InitializeComponent();

            // With the root bound to this control, header bindings such as "CodigoEnvase",
            // "EsDestino" and "CurrentEnvase.LoteString" resolve against this control's own
            // properties. List rows get their own OperacionEnvaseEntity items as context instead.
            LayoutRoot.BindingContext = this;
            _navigationService = Locator.Instance.Resolve<INavigationService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();
            _webService = Locator.Instance.Resolve<IWebService>();

            // This must follow InitializeComponent, because it assigns commands to buttons that
            // exist only after that call.
            CreateCommands();

            listaEnvase.ItemTapped += ListaEnvase_ItemTapped;
        }

        private void ListaEnvase_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView list = sender as ListView;

            if (list != null)
            {
                // Clearing the selection after each tap keeps rows from staying highlighted. The
                // rows are only for display, and deleting goes through each row's own button.
                list.SelectedItem = null;
            }
        }

        #endregion "CTOR"

        private void InitializeComponent()
        {
            LayoutRoot = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            listaEnvase = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                Margin = new Thickness(10),
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always
            };

            var headerGrid = new Grid();
            for (int row = 0; row < 9; row++)
            {
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var busqueEnvaseLabel = new Label
            {
                Text = Translate("BusqueEnvase"),
                Style = Resource<Style>("StartMainListViewLabelWithColor")
            };
            Grid.SetRow(busqueEnvaseLabel, 0);
            headerGrid.Children.Add(busqueEnvaseLabel);

            envaseSearcher = new CustomSearcher();
            envaseSearcher.SetBinding(CustomSearcher.DisplayValueProperty, new Binding("CodigoEnvase", BindingMode.TwoWay));
            envaseSearcher.SetValue(CustomSearcher.ViewModelListTypeProperty, typeof(BuscadorEnvasesConProductoViewModel));
            envaseSearcher.SetBinding(CustomSearcher.EditValueProperty, new Binding("IdEnvase", BindingMode.TwoWay));
            Grid.SetRow(envaseSearcher, 1);
            envaseSearcher.HorizontalOptions = LayoutOptions.FillAndExpand;
            envaseSearcher.VerticalOptions = LayoutOptions.CenterAndExpand;
            headerGrid.Children.Add(envaseSearcher);

            var cantidadLabel = new Label
            {
                Text = Translate("CantidadMovimientoLabel"),
                Style = Resource<Style>("StartMainListViewLabelWithColor"),
                Margin = new Thickness(5, 0, 2, 0)
            };
            Grid.SetRow(cantidadLabel, 2);
            headerGrid.Children.Add(cantidadLabel);

            entryCantidad = new Entry
            {
                Style = Resource<Style>("EditViewEntry"),
                Keyboard = Keyboard.Numeric
            };
            Grid.SetRow(entryCantidad, 3);
            entryCantidad.SetBinding(Entry.TextProperty, new Binding("Cantidad"));
            headerGrid.Children.Add(entryCantidad);

            var loteLabel = new Label
            {
                Text = Translate("Lote"),
                Style = Resource<Style>("StartMainListViewLabelWithColor"),
                Margin = new Thickness(5, 0, 2, 2)
            };
            Grid.SetRow(loteLabel, 4);
            headerGrid.Children.Add(loteLabel);

            entryLote = new Entry();
            Grid.SetRow(entryLote, 5);
            entryLote.SetBinding(IsEnabledProperty, new Binding("EsDestino"));
            entryLote.SetBinding(Entry.TextProperty, new Binding("LoteConf", BindingMode.TwoWay));
            entryLote.Style = Resource<Style>("EditViewEntry");
            headerGrid.Children.Add(entryLote);

            var seleccioneProductoLabel = new Label
            {
                Text = Translate("SeleccioneProducto"),
                Style = Resource<Style>("StartMainListViewLabelWithColor"),
                Margin = new Thickness(5, 0, 2, 2)
            };
            Grid.SetRow(seleccioneProductoLabel, 6);
            seleccioneProductoLabel.SetBinding(IsVisibleProperty, new Binding("EsDestino", BindingMode.TwoWay));
            headerGrid.Children.Add(seleccioneProductoLabel);

            productoSearcher = new CustomSearcher();
            productoSearcher.SetBinding(CustomSearcher.DisplayValueProperty, new Binding("NombreProducto", BindingMode.TwoWay));
            productoSearcher.SetValue(CustomSearcher.ViewModelListTypeProperty, typeof(BuscadorProductosResultanteViewModel));
            productoSearcher.SetBinding(CustomSearcher.EditValueProperty, new Binding("IdProducto", BindingMode.TwoWay));
            Grid.SetRow(productoSearcher, 7);
            productoSearcher.HorizontalOptions = LayoutOptions.FillAndExpand;
            productoSearcher.VerticalOptions = LayoutOptions.CenterAndExpand;
            productoSearcher.SetBinding(IsVisibleProperty, new Binding("EsDestino", BindingMode.TwoWay));
            headerGrid.Children.Add(productoSearcher);

            var envaseGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(envaseGrid, 8);
            envaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            envaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            envaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            envaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            envaseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            labelProducto = CreateCurrentEnvaseLabel("CurrentEnvase.ProductoActualString", 0);
            envaseGrid.Children.Add(labelProducto);

            labelCantidad = CreateCurrentEnvaseLabel("CurrentEnvase.CantidadActualString", 1);
            envaseGrid.Children.Add(labelCantidad);

            labelLote = CreateCurrentEnvaseLabel("CurrentEnvase.LoteString", 2);
            envaseGrid.Children.Add(labelLote);

            var accionesGrid = new Grid();
            Grid.SetRow(accionesGrid, 3);
            accionesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            accionesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(23) });
            accionesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });
            accionesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            accionesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            accionesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            fichaEnvaseButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                Style = Resource<Style>("HyperlinkButton")
            };
            Grid.SetRow(fichaEnvaseButton, 0);
            Grid.SetColumn(fichaEnvaseButton, 3);
            fichaEnvaseButton.SetBinding(IsVisibleProperty, new Binding("CodigoEnvase", BindingMode.OneWay, Resource<IValueConverter>("VisibilityAddButton")));
            fichaEnvaseButton.Text = Translate("FichaEnvase");
            fichaEnvaseButton.Padding = new Thickness(5, 0);
            accionesGrid.Children.Add(fichaEnvaseButton);

            anadirEnvaseButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(anadirEnvaseButton, 1);
            Grid.SetColumn(anadirEnvaseButton, 3);
            anadirEnvaseButton.SetBinding(IsVisibleProperty, new Binding("LoteConf", BindingMode.OneWay, Resource<IValueConverter>("VisibilityAddButton")));
            anadirEnvaseButton.Style = Resource<Style>("AceptButton");
            anadirEnvaseButton.Padding = new Thickness(5, 0);
            anadirEnvaseButton.Margin = new Thickness(0, 0, 25, 0);
            anadirEnvaseButton.BackgroundColor = Color.Transparent;
            anadirEnvaseButton.TextColor = Resource<Color>("Verde");
            anadirEnvaseButton.Text = Translate("GuardarEnvase");
            accionesGrid.Children.Add(anadirEnvaseButton);

            downButton = new Image();
            Grid.SetRow(downButton, 1);
            Grid.SetColumn(downButton, 3);
            downButton.SetBinding(IsVisibleProperty, new Binding("LoteConf", BindingMode.OneWay, Resource<IValueConverter>("VisibilityAddButton")));
            downButton.Source = ImageFromResource("down");
            downButton.WidthRequest = 20;
            downButton.HeightRequest = 20;
            downButton.Margin = new Thickness(0, 0, 5, 0);
            downButton.VerticalOptions = LayoutOptions.Center;
            downButton.HorizontalOptions = LayoutOptions.End;
            accionesGrid.Children.Add(downButton);

            var origenLabel = new Label();
            Grid.SetColumn(origenLabel, 0);
            Grid.SetRow(origenLabel, 0);
            origenLabel.Text = Translate("Origen");
            origenLabel.Style = Resource<Style>("StartMainListViewLabelWithColor");
            accionesGrid.Children.Add(origenLabel);

            var destinoLabel = new Label();
            Grid.SetColumn(destinoLabel, 3);
            Grid.SetRow(destinoLabel, 0);
            destinoLabel.Text = Translate("Destino");
            destinoLabel.Style = Resource<Style>("StartMainListViewLabelWithColor");
            accionesGrid.Children.Add(destinoLabel);

            var nextImage = new Image { Source = ImageFromResource("next") };
            Grid.SetColumn(nextImage, 1);
            Grid.SetRow(nextImage, 0);
            accionesGrid.Children.Add(nextImage);

            var cantidadOrigenLabel = new Label();
            Grid.SetColumn(cantidadOrigenLabel, 0);
            Grid.SetRow(cantidadOrigenLabel, 1);
            cantidadOrigenLabel.SetBinding(Label.TextProperty, new Binding("CantidadOrigen"));
            cantidadOrigenLabel.HorizontalTextAlignment = TextAlignment.Center;
            cantidadOrigenLabel.Style = Resource<Style>("StartMainListViewLabelWithColor");
            accionesGrid.Children.Add(cantidadOrigenLabel);

            var cantidadDestinoLabel = new Label();
            Grid.SetColumn(cantidadDestinoLabel, 3);
            Grid.SetRow(cantidadDestinoLabel, 1);
            cantidadDestinoLabel.SetBinding(Label.TextProperty, new Binding("CantidadDestino"));
            cantidadDestinoLabel.HorizontalTextAlignment = TextAlignment.Center;
            cantidadDestinoLabel.Style = Resource<Style>("StartMainListViewLabelWithColor");
            accionesGrid.Children.Add(cantidadDestinoLabel);

            envaseGrid.Children.Add(accionesGrid);
            headerGrid.Children.Add(envaseGrid);

            listaEnvase.Header = headerGrid;
            listaEnvase.ItemTemplate = new DataTemplate(CreateEnvaseViewCell);
            LayoutRoot.Children.Add(listaEnvase);

            busySl = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                IsRunning = false
            };
            busyMessage = new Label();

            busySl.Children.Add(busyIndicator);
            busySl.Children.Add(busyMessage);
            LayoutRoot.Children.Add(busySl);

            Content = LayoutRoot;
        }

        /// <summary>
        /// Builds one summary line for the loaded container. It binds a CurrentEnvase sub-path and
        /// is visible only according to the converter applied to CodigoEnvase, so the summary
        /// follows the container code. LoadData also writes these labels directly.
        /// </summary>
        private static Label CreateCurrentEnvaseLabel(string path, int row)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            label.SetBinding(Label.TextProperty, new Binding(path));
            label.SetBinding(IsVisibleProperty, new Binding("CodigoEnvase", BindingMode.OneWay, Resource<IValueConverter>("VisibilityAddButton")));
            label.Style = Resource<Style>("StartMainListViewLabelWithColor");
            label.Margin = new Thickness(5, 2, 2, 2);
            return label;
        }

        /// <summary>
        /// Looks only in the application resources and casts directly. A missing key or a wrong
        /// type throws, which differs from FindResource, which returns null.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly in code, without XAML and with no service
            // provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource ImageFromResource(string key)
        {
            // Takes the file name from an application FileImageSource resource and resolves it to
            // an image through the image-resource markup extension.
            return (ImageSource)((IMarkupExtension)new ImageResourceExtension { Source = Resource<FileImageSource>(key).File }).ProvideValue(null);
        }

		/// <summary>
		/// Row template for the ListView. Each cell's BindingContext is one OperacionEnvaseEntity
		/// from EnvaseList, and the delete button inherits that context, which is how
		/// BtnBorrar_Clicked finds the line to remove.
		/// </summary>
		ViewCell CreateEnvaseViewCell()
		{
			var grid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(4)
			};
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			// The fixed 40-unit column holds the delete button, and the button spans all three
			// 30-unit text rows.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

			grid.Children.Add(CreateEnvaseLabel("EnvaseString", 0));
			grid.Children.Add(CreateEnvaseLabel("CantidadString", 1));
			grid.Children.Add(CreateEnvaseLabel("NombreProductoString", 2));

			var btnBorrar = new ImageButton
			{
				StyleId = "btnBorrar"
			};
			Grid.SetColumn(btnBorrar, 1);
			btnBorrar.Style = (Style)FindResource("DeleteItem");
			var imageResource = new ImageResourceExtension { Source = ((FileImageSource)FindResource("colorDelete")).File };
			btnBorrar.Source = (ImageSource)((IMarkupExtension)imageResource).ProvideValue(null);
			Grid.SetRowSpan(btnBorrar, 3);
			btnBorrar.Clicked += BtnBorrar_Clicked;
			grid.Children.Add(btnBorrar);

			return new ViewCell { View = grid };
		}

		/// <summary>
		/// The binding path refers to the row item, not this control, because the cell's context is
		/// the list item.
		/// </summary>
		Label CreateEnvaseLabel(string path, int row)
		{
			var label = new Label();
			Grid.SetRow(label, row);
			label.SetBinding(Label.TextProperty, path);
			label.Style = (Style)FindResource("EditViewLabel");
			return label;
		}

		object FindResource(string key)
		{
			// Walks from this control up through its parents and returns the first resource
			// dictionary entry found, so a page-level resource overrides an application one. It
			// returns null if no dictionary has the key.
			for (Element element = this; element != null; element = element.Parent)
			{
				if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
					return value;
			}

			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue;

			return null;
		}

        #region "BindableProperties"

        /// <summary>
        /// Defaults to TwoWay binding. EnvaseListChanged makes this same list the ListView's
        /// ItemsSource, so adding or removing through either reference changes one collection. It
        /// must be set before a line is added, because AddOperacionItem adds to ItemsSource through
        /// an as-cast.
        /// </summary>
        public static readonly BindableProperty EnvaseListProperty =
            BindableProperty.Create(propertyName: "EnvaseList", returnType: typeof(IList<OperacionEnvaseEntity>), declaringType: typeof(EnvaseEnvaseViewControl), defaultValue: default(IList<OperacionEnvaseEntity>), defaultBindingMode: BindingMode.TwoWay, propertyChanged: EnvaseListChanged);

        /// <summary>
        /// Chooses the mode. In destination mode, the lot entry and product searcher are enabled or
        /// shown, quantities count as positive volume, and the selected product replaces the
        /// container's product.
        /// </summary>
        public static readonly BindableProperty EsDestinoProperty =
            BindableProperty.Create(propertyName: "EsDestino", returnType: typeof(bool), declaringType: typeof(EnvaseEnvaseViewControl));

        /// <summary>
        /// The totals are ints. Each added quantity is truncated with a cast, so 12.7 adds 12.
        /// </summary>
        public static readonly BindableProperty CantidadOrigenProperty =
            BindableProperty.Create(propertyName: "CantidadOrigen", returnType: typeof(int), declaringType:typeof(EnvaseEnvaseViewControl));

        public static readonly BindableProperty CantidadDestinoProperty =
            BindableProperty.Create(propertyName: "CantidadDestino", returnType: typeof(int), declaringType: typeof(EnvaseEnvaseViewControl));

        public IList<OperacionEnvaseEntity> EnvaseList
        {
            get { return (IList<OperacionEnvaseEntity>)GetValue(EnvaseListProperty); }
            set { SetValue(EnvaseListProperty, value); }
        }

        public bool EsDestino
        {
            get { return (bool)GetValue(EsDestinoProperty); }
            set { SetValue(EsDestinoProperty, value); }
        }

        public int CantidadOrigen
        {
            get { return (int)GetValue(CantidadOrigenProperty); }
            set { SetValue(CantidadOrigenProperty, value); }
        }

        public int CantidadDestino
        {
            get { return (int)GetValue(CantidadDestinoProperty); }
            set { SetValue(CantidadDestinoProperty, value); }
        }

        #endregion "BindableProperties"

        #region "Públicos"

        public int? IdEnvase
        {
            get
            {
                return _idEnvase;
            }
            set
            {
                // The setter starts LoadEnvase without awaiting it, so CurrentEnvase and LoteConf
                // change only after the web calls complete. Setting null or 0 clears LoteConf to
                // an empty string instead of loading.
                _idEnvase = value;
                OnPropertyChanged(nameof(IdEnvase));
                LoadEnvase();
            }
        }

        public string CodigoEnvase
        {
            get
            {
                return _codigoEnvase;
            }
            set
            {
                _codigoEnvase = value;
                OnPropertyChanged(nameof(CodigoEnvase));
                // ResetData itself sets CodigoEnvase to string.Empty rather than null, which is
                // why this check does not call ResetData again.
                if (value == null) ResetData();
            }
        }

        public decimal Cantidad
        {
            get
            {
                return _cantidad;
            }
            set
            {
                _cantidad = value;
                OnPropertyChanged(nameof(Cantidad));
            }
        }

        public EnvasesEntity CurrentEnvase
        {
            get
            {
                return _currentEnvase;
            }
            set
            {
                _currentEnvase = value;
                OnPropertyChanged(nameof(CurrentEnvase));
                // Each assignment, including null, calls LoadData. LoadData copies the label text
                // only when the container is not null.
                LoadData();
            }
        }

        public string LoteConf
        {
            get
            {
                return _loteConf;
            }
            set
            {
                _loteConf = value;
                OnPropertyChanged(nameof(LoteConf));
            }
        }

        public List<EnvasesEntity> Lista
        {
            get
            {
                return _lista;
            }
            set
            {
                _lista = value;
                OnPropertyChanged(nameof(Lista));
            }
        }

        public ProductoAgricolaEntity CurrentProducto
        {
            get
            {
                return _currentProducto;
            }
            set
            {
                _currentProducto = value;
                OnPropertyChanged(nameof(CurrentProducto));
            }
        }

        public int? IdProducto
        {
            get
            {
                return _idProducto;
            }
            set
            {
                _idProducto = value;
                OnPropertyChanged(nameof(IdProducto));
            }
        }

        public string NombreProducto
        {
            get
            {
                return _nombreProducto;
            }
            set
            {
                _nombreProducto = value;
                OnPropertyChanged(nameof(NombreProducto));
            }
        }

        private void LoadData()
        {
            if (CurrentEnvase != null)
            {
                labelCantidad.Text = CurrentEnvase.CantidadActualString;
                labelLote.Text = CurrentEnvase.LoteString;
                labelProducto.Text = CurrentEnvase.ProductoActualString;
            }
        }

        #endregion "Públicos"

        #region "Metodos"

        public void CreateCommands()
        {
            fichaEnvaseButton.Command = new Command(FichaEnvase);

            anadirEnvaseButton.Command = new Command(AddOperacionItem);
        }

        private bool HayEnvase()
        {
            // True for any value, including 0.
            return IdEnvase != null;
        }

        private async void FichaEnvase()
        {
            // Returns quietly when nothing is selected. The navigation then passes the whole
            // CurrentEnvase as the "IdEnvase" parameter.
            if (!HayEnvase()) return;
            try
            {
                InitOcupado(BravoVia.Resources.AppResource.Cargando);

                await _navigationService.NavigateToAsync<FichaEnvaseViewModel>(new CustomParam { ParamName = "IdEnvase", Params = CurrentEnvase });
            }
            finally
            {
                FinishOcupado();
            }
        }

        private async void AddOperacionItem()
        {
            // The current container is added first so that Repetido can compare it against the
            // containers already present. On refusal, it is removed again from the end of the
            // list.
            Lista.Add(CurrentEnvase);
            // The same error message is shown whether no container is selected or loaded, or the
            // container is already in the list.
            if (!HayEnvase() || CurrentEnvase == null || Repetido())
            {
                _dialogService.ShowError(BravoVia.Resources.AppResource.EnvaseRepetido);
                Lista.RemoveAt(Lista.Count - 1);
                return;
            }
            // A null result means the warehouse lookup or the conversion failed. The line is not
            // added and the entered data is kept.
            OperacionEnvaseEntity op = await ConvertEnvase();
            if (op != null)
            {
                (listaEnvase.ItemsSource as IList<OperacionEnvaseEntity>).Add(op);

                // Clears the inputs only after a successful add, ready for the next container.
                ResetData();
            }
            // When conversion has failed, CurrentEnvase is still set here and its tentative entry
            // is taken out of Lista.
            Lista.Remove(CurrentEnvase);
        }

        private bool Repetido()
        {
            // Counts distinct Ids against the total count. For example, Ids [5, 7, 5] give 2
            // groups against 3 items, so a repeat is found. Null containers in the list would
            // throw here.
            return Lista.GroupBy(oe => oe.Id).ToList().Count() != Lista.Count();
        }

        /// <summary>
        /// Limpiar los datos de esta vista
        /// </summary>
        private void ResetData()
        {
            // Each setter raises its own change notification. Setting IdEnvase to null starts
            // LoadEnvase, which sets LoteConf to empty, and LoteConf is then set to null.
            CodigoEnvase = string.Empty;
            IdEnvase = null;
            Cantidad = decimal.Zero;
            CurrentEnvase = null;
            IdProducto = null;
            LoteConf = null;
            CurrentProducto = null;
            // The product searcher is cleared directly as well as through IdProducto and
            // NombreProducto, so its displayed text is also emptied.
            productoSearcher.EditValue = null;
            productoSearcher.DisplayValue = null;
        }

        /// <summary>
        /// Convertir un envase activo en una operación
        /// </summary>
        /// <returns></returns>
        private async Task<OperacionEnvaseEntity> ConvertEnvase()
        {
            OperacionEnvaseEntity opEnvaseEntity = new OperacionEnvaseEntity();
            try
            {
                InitOcupado(BravoVia.Resources.AppResource.Cargando);

                // Each new line starts with Id 0 and IdOperacion 0.
                opEnvaseEntity.Id = 0;

                opEnvaseEntity.IdEnvase = CurrentEnvase.Id;

                // A container with no section is sent as 0, which GetLocalizacionBySeccion answers
                // with 0 without calling the web service. The user is then told that the container
                // has no location.
                opEnvaseEntity.IdAlmacenEnvase = await GetLocalizacionBySeccion(CurrentEnvase.IdSeccion ?? 0);

                if (opEnvaseEntity.IdAlmacenEnvase == 0)
                {
                    await _dialogService.ShowAlertAsync(BravoVia.Resources.AppResource.NoEstaUbicadoEnNingunaLocalizacion, BravoVia.Resources.AppResource.Aviso, BravoVia.Resources.AppResource.OkLabel);
                    return null;
                }

                opEnvaseEntity.IdGrupoEnvase = CurrentEnvase.IdGrupoEnvase;

                opEnvaseEntity.IdOperacion = 0;

                opEnvaseEntity.NombreProductoAgricola = CurrentEnvase.ProductoNombre;

                opEnvaseEntity.IdProductoAgricola = CurrentEnvase.IdProductoAgricola;

                opEnvaseEntity.IdProductoServicio = CurrentEnvase.IdProducto ?? 0; //Por algún motivo el productoservicio es ProductoEntity y no servicioentity.

                // CantidadActual must have a value here, otherwise the exception goes to the catch
                // and the line is dropped before the totals are raised.
                opEnvaseEntity.VolumenEnvase = CurrentEnvase.CantidadActual.Value;

                // Totals are raised here, before the line is actually added. ResetCantidades
                // undoes them on delete with the same truncation. For example, with Cantidad 12.7
                // in origin mode, VolumenTrasiego is -12.7 and CantidadOrigen rises by 12; later
                // Math.Abs((int)-12.7) subtracts 12.
                if (EsDestino)
                {
                    opEnvaseEntity.VolumenTrasiego = Cantidad;

                    CantidadDestino += (int)Cantidad;

                    // In destination mode, the product chosen in the searcher overrides the
                    // container's own product, and it may be null if none was picked.
                    opEnvaseEntity.IdProductoAgricola = IdProducto;
                }
                else
                {
                    opEnvaseEntity.VolumenTrasiego = -Cantidad;

                    CantidadOrigen += (int)Cantidad;
                }

                opEnvaseEntity.LoteEntity = GeneracionLote();

                opEnvaseEntity.IdLote = opEnvaseEntity.LoteEntity.Id;

                opEnvaseEntity.EnvaseEntity = CurrentEnvase;

                opEnvaseEntity.EsDestino = EsDestino;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing CantidadActual, is logged and turned into a null
                // result, which AddOperacionItem treats as nothing to add.
                LOG.WriteLogErr(typeof(EnvaseEnvaseViewControl).ToString(), "ConvertEnvase", ex);
                return null;
            }
            finally
            {
                FinishOcupado();
            }
            return opEnvaseEntity;
        }

        /// <summary>
        /// Generar la entidad lote
        /// </summary>
        /// <returns></returns>
        private LoteEntity GeneracionLote()
        {
            LoteEntity loteEnt = new LoteEntity();

            // Reuses the container's lot Id only when it is positive. A null or 0 IdLote gives Id
            // 0. For example, IdLote 12 gives Id 12.
            if (CurrentEnvase.IdLote > 0 && CurrentEnvase.IdLote != null) loteEnt.Id = CurrentEnvase.IdLote.Value;
            else loteEnt.Id = 0;

            loteEnt.Lote = LoteConf;

            loteEnt.FechaGeneracion = DateTime.Now;

            // The lot text is whatever LoteConf holds at the time of adding, whether the user
            // typed it or LoadConfiguracionLote loaded it.
            loteEnt.Numeracion = LoteEntity.LoteToInt(LoteConf);

            return loteEnt;
        }

        /// <summary>
        /// Obtener la localización de la sección de un envase
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private async Task<int> GetLocalizacionBySeccion(int id)
        {
            try
            {
                // A section Id of 0 means no section and returns 0 at once. Callers use 0 as the
                // no-location result.
                if (id == 0) return 0;
                InitOcupado(BravoVia.Resources.AppResource.Cargando);

                // A missing response or a null IdAlmacen throws, and the catch below turns that
                // into 0 as well.
                return (await _webService.GetLocalizacionBySeccion(id)).IdAlmacen.Value;
            }
            catch (Exception ex)
            {
                LOG.WriteLogErr(typeof(EnvaseEnvaseViewControl).ToString(), "GetLocalizacionBySeccion", ex);
                return 0;
            }
            finally
            {
                FinishOcupado();
            }
        }

        private async Task LoadEnvase()
        {
            try
            {
                InitOcupado(BravoVia.Resources.AppResource.Cargando);
                // Only a real, non-zero Id is fetched. Assigning CurrentEnvase refreshes the
                // summary labels before the lot is loaded.
                if (HayEnvase() && IdEnvase != 0)
                {
                    CurrentEnvase = await _webService.GetEnvase(IdEnvase.Value);
                    await LoadConfiguracionLote();
                    return;
                }
                LoteConf = string.Empty;
                return;
            }
            catch (Exception ex)
            {
                // Errors here, including those thrown by LoadConfiguracionLote, which has no catch
                // of its own, are logged and leave the previous values in place.
                LOG.WriteLogErr(typeof(EnvaseEnvaseViewControl).ToString(), "LoadEnvase", ex);
                return;
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Carga la configuración del lote, dependiendo de si es el envase destino o no.
        /// </summary>
        /// <returns></returns>
        private async Task LoadConfiguracionLote()
        {
            try
            {
                InitOcupado(BravoVia.Resources.AppResource.Cargando);
                if (CurrentEnvase != null)
                {
                    // A container with no lot leaves LoteConf unchanged.
                    if (CurrentEnvase.IdLote != null)
                    {
                        // In destination mode, the lot comes from the web service using the
                        // product and container codes. Otherwise, the container's own Lote text is
                        // used.
                        LoteConf = EsDestino ? await _webService.GetLote(CurrentEnvase.CodigoProducto, CurrentEnvase.Codigo) : CurrentEnvase.Lote;
                    }
                }
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// The busy overlay is not counted. A nested call, such as the one inside ConvertEnvase
        /// through GetLocalizacionBySeccion, hides the overlay while the outer operation is still
        /// running.
        /// </summary>
        private void FinishOcupado()
        {
            busySl.IsVisible = false;
            busyIndicator.IsVisible = false;
            busyIndicator.IsRunning = false;
            busyMessage.Text = string.Empty;
            listaEnvase.Opacity = 1;
        }

        private void InitOcupado(string cargando)
        {
            busyIndicator.IsVisible = true;
            busyIndicator.IsRunning = true;
            busyMessage.Text = cargando;
            // The list is dimmed but stays active. busySl sits in the same root grid cell over the
            // list.
            listaEnvase.Opacity = 0.2;
            busySl.IsVisible = true;
        }

        #endregion "Metodos"

        #region "Eventos"

        private static void EnvaseListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as EnvaseEnvaseViewControl).listaEnvase.ItemsSource = (IList<OperacionEnvaseEntity>)newValue;
        }

        /// <summary>
        /// Borra un elemento de la lista
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnBorrar_Clicked(object sender, EventArgs e)
        {
            try
            {
                InitOcupado(BravoVia.Resources.AppResource.Cargando);

                // The tapped button's context is the row item, whose index is found in
                // ItemsSource. The same index is then used on EnvaseList, which holds because both
                // refer to the same list.
                var index = (listaEnvase.ItemsSource as IList<OperacionEnvaseEntity>).IndexOf((OperacionEnvaseEntity)(sender as ImageButton).BindingContext);
                if (index >= 0)
                {
                    // The totals are reduced before the item is removed, because ResetCantidades
                    // reads the volume at this index.
                    ResetCantidades(index);

                    var envase = EnvaseList[index];
                    EnvaseList.RemoveAt(index);

                    // Removes the last matching container from Lista so that the same container
                    // can be added again.
                    var env = Lista.LastOrDefault(w => w.Id == envase.IdEnvase);
                    if (env != null)
                        Lista.Remove(env);
                }
                (listaEnvase.ItemsSource as IList<OperacionEnvaseEntity>).Remove((OperacionEnvaseEntity)(sender as ImageButton).BindingContext);
                CodigoEnvase = string.Empty;
                // Setting IdEnvase to 0 starts LoadEnvase, which for 0 only sets LoteConf to
                // empty. LoteConf is then set to null on the next line.
                IdEnvase = 0;
                LoteConf = null;
            }
            catch (Exception ex)
            {
                LOG.WriteLogErr(typeof(EnvaseEnvaseViewControl).ToString(), "BtnBorrar_Clicked", ex);
                return;
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Restar del total origen o destino las cantidades de añadir envase
        /// </summary>
        /// <param name="index"></param>
        private void ResetCantidades(int index)
        {
            // Only the total for the current mode is reduced. This matches ConvertEnvase as long
            // as EsDestino has not changed since the line was added.
            if (EsDestino)
            {
                CantidadDestino -= Math.Abs((int)EnvaseList[index].VolumenTrasiego);
            }
            else
            {
                CantidadOrigen -= Math.Abs((int)EnvaseList[index].VolumenTrasiego);
            }
        }

        #endregion "Eventos"
    }
}
