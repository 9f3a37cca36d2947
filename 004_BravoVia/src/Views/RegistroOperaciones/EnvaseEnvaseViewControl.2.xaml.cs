using BravoVia.Controls;
using BravoVia.Extensions;
using BravoVia.ViewModels.Buscadores;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnvaseEnvaseViewControl : ContentView
    {
        public EnvaseEnvaseViewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The header grid has nine rows, 0 to 8.
        /// </summary>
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
            listaEnvase.ItemTemplate = new DataTemplate(new EnvaseTemplateLoader { root = this }.LoadDataTemplate);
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

        private static Label CreateCurrentEnvaseLabel(string path, int row)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            label.SetBinding(Label.TextProperty, new Binding(path));
            // Like the action buttons, these labels show or hide with CodigoEnvase through the
            // VisibilityAddButton converter.
            label.SetBinding(IsVisibleProperty, new Binding("CodigoEnvase", BindingMode.OneWay, Resource<IValueConverter>("VisibilityAddButton")));
            label.Style = Resource<Style>("StartMainListViewLabelWithColor");
            label.Margin = new Thickness(5, 2, 2, 2);
            return label;
        }

        /// <summary>
        /// Throws KeyNotFoundException if the key is absent from the application resources, and
        /// InvalidCastException if the stored value is not a T.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // ProvideValue gets null because the service provider goes unused here.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource ImageFromResource(string key)
        {
            return (ImageSource)((IMarkupExtension)new ImageResourceExtension { Source = Resource<FileImageSource>(key).File }).ProvideValue(null);
        }
    }
}
