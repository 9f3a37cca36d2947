using BravoVia.Extensions;
using Rendara.XamarinResources.ImageResource;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using BravoVia.Controls;
using BravoVia.ViewModels.Buscadores;
using BravoVia.ViewModels.RegistroOperaciones;
using Rendara.XamarinResources.Dictionaries;
using Rendara.ResourceDictionary;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DestinoVentaViewControl : ContentView
    {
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

        public DestinoVentaViewControl()
        {
            // Builds the whole visual tree in code; the labels and buttons must exist before any
            // binding context is applied.
            InitializeComponent();
            
        }

        /// <summary>
        /// The header grid, including the sale picker and detail rows, is set as the ListView
        /// header so it scrolls with the consumption list.
        /// </summary>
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
                ItemTemplate = new DataTemplate(new ItemTemplateLoader { root = this }.LoadDataTemplate)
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

        private static Label CreateDetailLabel(IValueConverter visibilityConverter, Style labelStyle)
        {
            Label label = new Label();
            // Each detail label is shown or hidden from CodigoProducto through the shared
            // converter, so details stay hidden until a sale is picked.
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", converter: visibilityConverter));
            label.Style = labelStyle;
            return label;
        }

        private static string Translate(string key)
        {
            IMarkupExtension extension = new BravoVia.Extensions.TranslateExtension { Text = key };
            // Null is passed as the service provider, so the extension must work without one.
            return (string)extension.ProvideValue(null);
        }

        private static ImageSource LoadImage(string resourceKey)
        {
            IMarkupExtension extension = new BravoVia.Extensions.ImageResourceExtension
            {
                Source = ((FileImageSource)Application.Current.Resources[resourceKey]).File
            };
            return (ImageSource)extension.ProvideValue(null);
        }
    }
}
