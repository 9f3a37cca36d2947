/*
 * Lets the user pick sales one at a time, gather them in a list and count their units as the
 * destination quantity, shown next to the origin one. The searcher writes IdVenta, whose setter
 * fetches the sale from the web service into CurrentVentaX, and that setter fills the detail
 * labels. The accept button checks that sale against Lista, converts it to an
 * OperacionVentaEntity, appends it to the bound VentaList shown by the ListView and adds its units
 * to CantidadDestino. Each row's delete button undoes those three changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BravoVia.Controls;
using BravoVia.Extensions;
using BravoVia.ViewModels.Buscadores;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Rendara.XamarinResources.ImageResource;
using Rendara.UtilsBase;
using Rendara.ResourceDictionary;

using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Services.WebService;
using BravoVia.Model.EntidadesXamarin.Operaciones;


namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DestinoVentaViewControl : ContentView
    {
        /// <summary>
        /// Resolved once from Locator in the constructor and used only to fetch the selected sale.
        /// </summary>
        private readonly IWebService _webservice;
        protected readonly IDialogService _dialogService;
        /// <summary>
        /// Holds the sales accepted through this control, so the same Id can be refused twice;
        /// lines already in VentaList when it is bound are not in it.
        /// </summary>
        private List<OperacionesEnvaseVentaXEntity> _lista = new List<OperacionesEnvaseVentaXEntity>();

        /// <summary>
        /// InitializeComponent builds all of these, and they must exist before the constructor
        /// wires the event and command to them.
        /// </summary>
        private Grid LayoutRoot;
        private ListView listaVenta;
        private Label lblProducto;
        private Label lblFecha;
        private Label lblSerie;
        private Label lblCuenta;
        private Label lblPrecio;
        private Button anadirEnvaseButton;
        private Image downButton;
        private StackLayout busySl;
        private ActivityIndicator busyIndicator;
        private Label busyMessage;

        /// <summary>
        /// The list itself becomes the ListView's ItemsSource, so adds and deletes here change the
        /// caller's list. The ListView redraws for them only if that list raises collection-change
        /// notifications.
        /// </summary>
        public IList<OperacionVentaEntity> VentaList
        {
            get
            {
                return (IList<OperacionVentaEntity>)GetValue(VentaListProperty);
            }
            set
            {
                SetValue(VentaListProperty, value);
            }
        }

        static void VentaListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DestinoVentaViewControl).listaVenta.ItemsSource = newValue as IList<OperacionVentaEntity>;
        }

        private int? _idVenta;

        /// <summary>
        /// The searcher's EditValue writes this two-way. Every assignment starts LoadVenta,
        /// including the null set by ResetData or by a delete.
        /// </summary>
        public int? IdVenta
        {
            get => _idVenta;
            set
            {
                _idVenta = value;
                OnPropertyChanged();
                LoadVenta();
            }
        }

        private string _codigoProducto;
        /// <summary>
        /// Two-way bound to the searcher's shown text. The detail labels, accept button and arrow
        /// take their visibility from it through the VisibilityAddButton converter.
        /// </summary>
        public string CodigoProducto
        {
            get => _codigoProducto;
            set
            {
                _codigoProducto = value;
                OnPropertyChanged();
            }
        }

        private OperacionesEnvaseVentaXEntity _currentVentaX;

        /// <summary>
        /// Set from LoadVenta's result. LoadData copies it into the detail labels, and on null the
        /// labels keep their last text.
        /// </summary>
        public OperacionesEnvaseVentaXEntity CurrentVentaX
        {
            get => _currentVentaX;
            set
            {
                _currentVentaX = value;
                OnPropertyChanged();
                LoadData();
            }
        }

        /// <summary>
        /// Replacing this list does not touch VentaList or CantidadDestino.
        /// </summary>
        public List<OperacionesEnvaseVentaXEntity> Lista 
        { 
            get => _lista; 
            set 
            { 
                _lista = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each accepted sale raises it and each deleted row lowers it, both by Unidades cast to
        /// int. Adding 3 units to 10 gives 13, and deleting that row gives 10 again.
        /// </summary>
        public int CantidadDestino
        {
            get => (int)GetValue(CantidadDestinoProperty);
            set => SetValue(CantidadDestinoProperty, value);
        }

        /// <summary>
        /// Only shown here; nothing in this control changes it.
        /// </summary>
        public int CantidadOrigen
        {
            get => (int)GetValue(CantidadOrigenProperty);
            set => SetValue(CantidadOrigenProperty, value);
        }

        public DestinoVentaViewControl()
        {
            InitializeComponent();

            // Lets name-based bindings such as CodigoProducto or CantidadOrigen resolve against
            // this control, while item rows bind to their own OperacionVentaEntity.
            LayoutRoot.BindingContext = this;
            _webservice = Locator.Instance.Resolve<IWebService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();

            // Must follow InitializeComponent, which creates the button and the ListView these two
            // lines use.
            CreateCommands();
            listaVenta.ItemTapped += ListaVenta_ItemTapped;
        }

        private void InitializeComponent()
        {
            IValueConverter visibilityConverter = (IValueConverter)Application.Current.Resources["VisibilityAddButton"];
            Style labelStyle = (Style)Application.Current.Resources["StartMainListViewLabelWithColor"];

            Grid header = new Grid();
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Label lblBuscador = new Label
            {
                Text = Translate("BuscadorVentas"),
                Style = labelStyle
            };
            header.Children.Add(lblBuscador, 0, 0);

            CustomSearcher buscador = new CustomSearcher();
            buscador.SetBinding(CustomSearcher.DisplayValueProperty, new Binding("CodigoProducto", BindingMode.TwoWay));
            buscador.SetValue(CustomSearcher.ViewModelListTypeProperty, typeof(BuscadorEnvaseVentaViewModel));
            buscador.SetBinding(CustomSearcher.EditValueProperty, new Binding("IdVenta", BindingMode.TwoWay));
            buscador.HorizontalOptions = LayoutOptions.FillAndExpand;
            buscador.VerticalOptions = LayoutOptions.CenterAndExpand;
            header.Children.Add(buscador, 0, 1);

            Grid detalle = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int i = 0; i < 6; i++)
            {
                detalle.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            lblProducto = CreateDetailLabel(visibilityConverter, labelStyle);
            detalle.Children.Add(lblProducto, 0, 0);
            lblFecha = CreateDetailLabel(visibilityConverter, labelStyle);
            detalle.Children.Add(lblFecha, 0, 1);
            lblSerie = CreateDetailLabel(visibilityConverter, labelStyle);
            detalle.Children.Add(lblSerie, 0, 2);
            lblCuenta = CreateDetailLabel(visibilityConverter, labelStyle);
            detalle.Children.Add(lblCuenta, 0, 3);
            lblPrecio = CreateDetailLabel(visibilityConverter, labelStyle);
            detalle.Children.Add(lblPrecio, 0, 4);

            Grid operacion = new Grid();
            operacion.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            operacion.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(23) });
            operacion.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });
            operacion.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            operacion.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            operacion.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            anadirEnvaseButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            anadirEnvaseButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", BindingMode.OneWay, visibilityConverter));
            anadirEnvaseButton.Style = (Style)Application.Current.Resources["AceptButton"];
            anadirEnvaseButton.Padding = new Thickness(5, 0);
            anadirEnvaseButton.Margin = new Thickness(0, 0, 25, 0);
            anadirEnvaseButton.BackgroundColor = Color.Transparent;
            anadirEnvaseButton.TextColor = (Color)Application.Current.Resources["Verde"];
            anadirEnvaseButton.Text = Translate("GuardarVenta");
            operacion.Children.Add(anadirEnvaseButton, 3, 1);

            downButton = new Image();
            downButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", BindingMode.OneWay, visibilityConverter));
            downButton.Source = LoadImage("down");
            downButton.WidthRequest = 20;
            downButton.HeightRequest = 20;
            downButton.Margin = new Thickness(0, 0, 5, 0);
            downButton.VerticalOptions = LayoutOptions.Center;
            downButton.HorizontalOptions = LayoutOptions.End;
            operacion.Children.Add(downButton, 3, 1);

            Label lblOrigen = new Label
            {
                Text = Translate("Origen"),
                Style = labelStyle
            };
            operacion.Children.Add(lblOrigen, 0, 0);

            Label lblDestino = new Label
            {
                Text = Translate("Destino"),
                Style = labelStyle
            };
            operacion.Children.Add(lblDestino, 3, 0);

            Image fotoDestino = new Image
            {
                Source = LoadImage("next")
            };
            operacion.Children.Add(fotoDestino, 1, 0);

            Label lblCantOrigen = new Label();
            lblCantOrigen.SetBinding(Label.TextProperty, new Binding("CantidadOrigen"));
            lblCantOrigen.HorizontalTextAlignment = TextAlignment.Center;
            lblCantOrigen.Style = labelStyle;
            operacion.Children.Add(lblCantOrigen, 0, 1);

            Label lblCantDestino = new Label();
            lblCantDestino.SetBinding(Label.TextProperty, new Binding("CantidadDestino"));
            lblCantDestino.HorizontalTextAlignment = TextAlignment.Center;
            lblCantDestino.Style = labelStyle;
            operacion.Children.Add(lblCantDestino, 3, 1);

            detalle.Children.Add(operacion, 0, 5);
            header.Children.Add(detalle, 0, 2);

            LayoutRoot = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            listaVenta = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                Margin = new Thickness(10),
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorColor = Color.Black,
                Header = header,
                ItemTemplate = CrearPlantillaDestinoVenta()
            };
            LayoutRoot.Children.Add(listaVenta);

            busySl = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                IsVisible = false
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
        /// Detail lines share one style and hide together through the CodigoProducto binding;
        /// LoadData sets their text later.
        /// </summary>
        private static Label CreateDetailLabel(IValueConverter visibilityConverter, Style labelStyle)
        {
            Label label = new Label();
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", converter: visibilityConverter));
            label.Style = labelStyle;
            return label;
        }

        /// <summary>
        /// Calls the markup extension directly, with no service provider, to get the localized text
        /// for the key.
        /// </summary>
        private static string Translate(string key)
        {
            IMarkupExtension extension = new BravoVia.Extensions.TranslateExtension { Text = key };
            return (string)extension.ProvideValue(null);
        }

        /// <summary>
        /// The resource must be a FileImageSource, and its File path goes to the image extension. A
        /// missing key or another image source type throws.
        /// </summary>
        private static ImageSource LoadImage(string resourceKey)
        {
            IMarkupExtension extension = new BravoVia.Extensions.ImageResourceExtension
            {
                Source = ((FileImageSource)Application.Current.Resources[resourceKey]).File
            };
            return (ImageSource)extension.ProvideValue(null);
        }

        /// <summary>
        /// The factory runs for each cell. With RecycleElement a cell may be reused for other
        /// items, so the delete handler reads the button's BindingContext at click time rather than
        /// holding on to an item.
        /// </summary>
        private DataTemplate CrearPlantillaDestinoVenta()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                grid.Children.Add(CrearEtiqueta("ProductoString", 0));
                grid.Children.Add(CrearEtiqueta("CuentaString", 1));
                grid.Children.Add(CrearEtiqueta("SerieString", 2));
                grid.Children.Add(CrearEtiqueta("PrecioUnitarioString", 3));

                var btnBorrar = new ImageButton
                {
                    StyleId = "btnBorrar",
                    Style = BuscarRecurso("DeleteItem") as Style
                };
                Grid.SetColumn(btnBorrar, 1);
                // Spanning all four rows keeps the button beside the whole entry rather than one
                // line of it.
                Grid.SetRowSpan(btnBorrar, 4);
                btnBorrar.Clicked += BtnBorrar_Clicked;
                grid.Children.Add(btnBorrar);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Puts a label in column 0 at the given row, bound to the named property of the row's
        /// item.
        /// </summary>
        private Label CrearEtiqueta(string ruta, int fila)
        {
            var etiqueta = new Label
            {
                Style = BuscarRecurso("EditViewLabel") as Style
            };
            Grid.SetRow(etiqueta, fila);
            Grid.SetColumn(etiqueta, 0);
            etiqueta.SetBinding(Label.TextProperty, new Binding(ruta));
            return etiqueta;
        }

        /// <summary>
        /// Looks in the control's own resources before the application's. It returns null when
        /// neither has the key, so the "as Style" casts leave the default style.
        /// </summary>
        private object BuscarRecurso(string clave)
        {
            if (Resources != null && Resources.TryGetValue(clave, out var valor))
                return valor;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(clave, out valor))
                return valor;
            return null;
        }

        /// <summary>
        /// Defaults to TwoWay; VentaListChanged pushes each new list into the ListView.
        /// </summary>
        public static readonly BindableProperty VentaListProperty = BindableProperty.Create(
            "VentaList",
            typeof(IList<OperacionVentaEntity>),
            typeof(DestinoVentaViewControl), null,
            BindingMode.TwoWay,
            propertyChanged: VentaListChanged);



        public static readonly BindableProperty CantidadOrigenProperty = BindableProperty.Create(
           "CantidadOrigen",
           typeof(int),
           typeof(DestinoVentaViewControl), null,
           BindingMode.OneWay);


        public static readonly BindableProperty CantidadDestinoProperty = BindableProperty.Create(
          "CantidadDestino",
          typeof(int),
          typeof(DestinoVentaViewControl), null,
          BindingMode.OneWay);

        /// <summary>
        /// Clears the selection after each tap so no row stays highlighted; taps do nothing else.
        /// </summary>
        private void ListaVenta_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selected = sender as ListView;
            if (selected != null)
            {
                selected.SelectedItem = null;
            }
        }

        public void CreateCommands()
        {
            anadirEnvaseButton.Command = new Command(AddOperacionItem);
        }

        /// <summary>
        /// Adding CurrentVentaX first lets Repetido count it with the accepted sales. On refusal
        /// the last item is removed again, so Lista stays as it was.
        /// </summary>
        private void AddOperacionItem(object obj)
        {
            Lista.Add(CurrentVentaX);

            // HayVenta only checks IdVenta, so a sale not loaded (yet) is refused by its null
            // CurrentVentaX before Repetido and ConvertOpVenta read it.
            if (!HayVenta() || CurrentVentaX == null || Repetido())
            {
                _dialogService.ShowError(BravoVia.Resources.AppResource.VentaRepetida);
                Lista.RemoveAt(Lista.Count - 1);
                return;
            }


            ((IList<OperacionVentaEntity>)listaVenta.ItemsSource).Add(ConvertOpVenta());


            // Clearing the searcher fields readies the next pick. Setting IdVenta to null still
            // runs LoadVenta, which only shows and hides the busy overlay.
            ResetData();

        }

        /// <summary>
        /// An Id that repeats gives fewer groups than items. For example, ids 5, 7 and a new 5 give
        /// two groups for three items, so this returns true.
        /// </summary>
        private bool Repetido()
        {
            return Lista.GroupBy(oe => oe.Id).ToList().Count() != Lista.Count();
        }

        private void ResetData()
        {
            CodigoProducto = string.Empty;
            IdVenta = null;
            CurrentVentaX = null;
        }

        /// <summary>
        /// IdVentaDetalle carries the sale Id that BtnBorrar later looks for in Lista. This also
        /// adds the units to CantidadDestino, so it runs once per accepted sale.
        /// </summary>
        private OperacionVentaEntity ConvertOpVenta()
        {
            var e = new OperacionVentaEntity();

            e.IdVentaDetalle = CurrentVentaX.Id;
            e.FechaVenta = CurrentVentaX.Fecha;
            e.NumeroVenta = CurrentVentaX.NNota.ToString();
            e.NFactura = CurrentVentaX.NFactura;
            e.CuentaNombre = CurrentVentaX.Cuenta;
            e.Producto = CurrentVentaX.Producto;
            e.Unidades = CurrentVentaX.Unidades;
            e.Serie = CurrentVentaX.Serie.ToString();
            e.PrecioUnitario = CurrentVentaX.PrecioUnitario;

            CantidadDestino += (int)CurrentVentaX.Unidades;

            return e;
        }

        private void LoadData()
        {
            if(CurrentVentaX != null)
            {
                lblCuenta.Text = CurrentVentaX.CuentaString;
                lblFecha.Text = CurrentVentaX.Fecha.ToString();
                lblPrecio.Text = CurrentVentaX.PrecioString;
                lblProducto.Text = CurrentVentaX.ProductoString;
                lblSerie.Text = CurrentVentaX.SerieString;
            }
        }

        private bool HayVenta()
        {
            return IdVenta != null;
        }

        /// <summary>
        /// Async void: the setter that calls this does not wait, so CurrentVentaX arrives later
        /// than IdVenta changes; a response that arrives after a second change is dropped.
        /// </summary>
        private async void LoadVenta()
        {
            try
            {
                // The overlay shows even when IdVenta is null, and finally hides it again whether
                // or not the call throws.
                InitOcupado(BravoVia.Resources.AppResource.Cargando);
                if (IdVenta != null)
                {
                    var idVenta = IdVenta;
                    var data = await _webservice.GetEnvaseVentaById((int)IdVenta, string.Empty, string.Empty);
                    // An empty result, or the null a failed call answers, sets CurrentVentaX to null.
                    if (idVenta == IdVenta) CurrentVentaX = data?.FirstOrDefault();
                }
            }
            finally
            {
                FinishOcupado();
            }
        }

        private void BtnBorrar_Clicked(object sender, EventArgs e)
        {
            // The row's position in ItemsSource gives the removed line; Lista only holds the sales
            // added here, so a line loaded with the operation has no entry there.
            var index = ((IList<OperacionVentaEntity>)listaVenta.ItemsSource).IndexOf((sender as ImageButton).BindingContext as OperacionVentaEntity);

            // Units come from the line being removed, so deleting a line loaded with the operation
            // also lowers CantidadDestino.
            var op = ((IList<OperacionVentaEntity>)listaVenta.ItemsSource)[index];
            CantidadDestino -= (int)op.Unidades;

            // Matches on IdVentaDetalle, the Id ConvertOpVenta copied, so that sale can be
            // accepted again later.
            Lista.RemoveAll(w => w.Id == op.IdVentaDetalle);

            ((IList<OperacionVentaEntity>)listaVenta.ItemsSource).Remove((sender as ImageButton).BindingContext as OperacionVentaEntity);

            // Clears the pending pick, which restarts LoadVenta with null; CodigoProducto stays as
            // it was.
            IdVenta = null;
            CurrentVentaX = null;
        }

        /// <summary>
        /// Undoes InitOcupado: hides the indicator and message and gives the list full opacity
        /// again.
        /// </summary>
        private void FinishOcupado()
        {
            busySl.IsVisible = false;
            busyIndicator.IsVisible = false;
            busyIndicator.IsRunning = false;
            busyMessage.Text = string.Empty;
            listaVenta.Opacity = 1;
        }

        /// <summary>
        /// Dims the list to 0.2 opacity under the running indicator and the message.
        /// </summary>
        private void InitOcupado(string mensaje)
        {
            busyIndicator.IsVisible = true;
            busyIndicator.IsRunning = true;
            busyMessage.Text = mensaje;
            listaVenta.Opacity = 0.2;
            busySl.IsVisible = true;
        }
    }
}
