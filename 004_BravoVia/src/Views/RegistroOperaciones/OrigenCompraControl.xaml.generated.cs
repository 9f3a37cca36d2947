namespace BravoVia.Views.RegistroOperaciones {
    using System;
    using global::BravoVia.Controls;
    using global::BravoVia.Extensions;
    using global::BravoVia.ViewModels.Buscadores;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Internals;
    using global::Xamarin.Forms.Xaml;
    
    
    /// <summary>
    ///     Control asociado a la vista del origen de la compra.
    /// </summary>
    public partial class OrigenCompraViewControl : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// Builds the view by hand in XAML order. Named elements must be created before
        /// registration, and the list header must be complete before it is assigned, because the
        /// header and busy panel share one cell of LayoutRoot.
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

            DataTemplate origenCompraTemplate = new DataTemplate();
            OrigenCompraTemplateLoader templateLoader = new OrigenCompraTemplateLoader();
            templateLoader.parentValues = new object[] { origenCompraTemplate, listaCompra, LayoutRoot, this };
            templateLoader.root = this;
            ((IDataTemplate)origenCompraTemplate).LoadTemplate = new Func<object>(templateLoader.LoadDataTemplate);
            listaCompra.ItemTemplate = origenCompraTemplate;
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

        private void AddDetalleCompraLabel(Label label, int row) {
            Grid.SetRow(label, row);
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("CodigoProducto", BindingMode.Default, (IValueConverter)FindStaticResource("VisibilityAddButton")));
            label.Style = (Style)FindStaticResource("StartMainListViewLabelWithColor");
            selectedCompra.Children.Add(label);
        }

        /// <summary>
        /// Checks this control's own resources first, then falls back to the application
        /// dictionary, which throws if the key is absent in both.
        /// </summary>
        private object FindStaticResource(string key) {
            object value;
            if (Resources.TryGetValue(key, out value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private static string Translate(string key) {
            TranslateExtension extension = new TranslateExtension();
            extension.Text = key;
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        private static ImageSource LoadImage(string source) {
            ImageResourceExtension extension = new ImageResourceExtension();
            extension.Source = source;
            return (ImageSource)((IMarkupExtension)extension).ProvideValue(null);
        }

        /// <summary>
        /// Sets StyleId to the element's name only when none is set, so an existing id is kept.
        /// </summary>
        private static void RegisterElementName(INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }
    }
}
