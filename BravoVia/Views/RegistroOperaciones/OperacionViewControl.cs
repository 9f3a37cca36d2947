/*
 * Builds an operation form in code. The responsible person, operation type and state pickers are
 * always shown. A collapsible section holds planning and execution date and time pickers, a
 * reference entry, a picker with a delete icon, and observations. Controls bind by property name
 * to the BindingContext, and the event handlers cast it to RegistroOperacionesViewModel, so it
 * must be that type.
 */
using System;

using BravoVia.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OperacionViewControl : ContentView
	{
        /// <summary>
        /// Starts hidden; MasDatos_Clicked toggles it.
        /// </summary>
        private Grid masDatosLayout;
        private global::BravoVia.Controls.NullableDateTimePicker.NullableDateTimePicker datePickerPlanificacion;
        private TimePicker timePickerPlanificacion;
        private global::BravoVia.Controls.NullableDateTimePicker.NullableDateTimePicker datePickerUTC;
        private TimePicker timePickerUTC;
        private Picker escandalloPicker;
        private Image deleteButton;
        private Button masDatosButton;

		public OperacionViewControl ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Rows are placed by fixed index: row 6 of contentGrid holds the collapsible grid and row
        /// 7 holds its toggle button.
        /// </summary>
        private void InitializeComponent()
        {
            object Resource(string key) => Application.Current.Resources[key];
            string Translate(string key) => (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

            Label CreateLabel(string textKey, int row)
            {
                var label = new Label
                {
                    Text = Translate(textKey),
                    Style = (Style)Resource("StartMainListViewLabelWithColor"),
                    Margin = new Thickness(5, 0, 2, 2)
                };
                Grid.SetRow(label, row);
                return label;
            }

            Label CreateSinFechaLabel(string opacityPath)
            {
                var label = new Label
                {
                    Text = Translate("NoHayFechaSeleccionada"),
                    Margin = new Thickness(4),
                    TextColor = Color.Red
                };
                Grid.SetColumnSpan(label, 2);
                label.SetBinding(VisualElement.OpacityProperty,
                    new Binding(opacityPath, BindingMode.Default, (IValueConverter)Resource("InverseBoolToTotalOpacityConverter")));
                return label;
            }

            var contentGrid = new Grid();
            for (int i = 0; i < 8; i++)
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            contentGrid.Children.Add(CreateLabel("Responsable", 0));

            var entryPersona = new Picker
            {
                Style = (Style)Resource("EditViewEntry"),
                ItemDisplayBinding = new Binding("Nombre"),
                FontSize = (double)Resource("MediumSize")
            };
            Grid.SetRow(entryPersona, 1);
            entryPersona.SetBinding(Picker.SelectedItemProperty, new Binding("Persona"));
            entryPersona.SetBinding(Picker.ItemsSourceProperty, new Binding("PersonasEnumerable"));
            contentGrid.Children.Add(entryPersona);

            contentGrid.Children.Add(CreateLabel("SeleccioneTipoOp", 2));

            var entryTipoOperacion = new Picker
            {
                Style = (Style)Resource("ViewPicker"),
                FontSize = (double)Resource("MediumSize"),
                ItemDisplayBinding = new Binding("Nombre"),
                IsEnabled = true
            };
            Grid.SetRow(entryTipoOperacion, 3);
            entryTipoOperacion.SetBinding(Picker.ItemsSourceProperty, new Binding("TipoOperacionEntityList", BindingMode.OneWay));
            entryTipoOperacion.SetBinding(Picker.SelectedItemProperty, new Binding("TipoOperacionSelected", BindingMode.TwoWay));
            contentGrid.Children.Add(entryTipoOperacion);

            contentGrid.Children.Add(CreateLabel("SeleccioneEstado", 4));

            var entryEstado = new Picker
            {
                Style = (Style)Resource("ViewPicker"),
                ItemDisplayBinding = new Binding("Nombre"),
                FontSize = (double)Resource("MediumSize"),
                IsVisible = true
            };
            Grid.SetRow(entryEstado, 5);
            entryEstado.SetBinding(Picker.ItemsSourceProperty, new Binding("EstadoOperacionesList", BindingMode.OneWay));
            entryEstado.SetBinding(Picker.SelectedItemProperty, new Binding("EstadoSelected", BindingMode.TwoWay));
            contentGrid.Children.Add(entryEstado);

            masDatosLayout = new Grid { IsVisible = false };
            Grid.SetRow(masDatosLayout, 6);
            for (int i = 0; i < 11; i++)
                masDatosLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            masDatosLayout.Children.Add(CreateLabel("FechaPlanificacion", 0));

            var gridFechaPlanificacion = new Grid();
            Grid.SetRow(gridFechaPlanificacion, 1);
            gridFechaPlanificacion.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridFechaPlanificacion.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var lbl_sin_fecha_planificacion = CreateSinFechaLabel("VisibilityHoraPlanificacion");
            Grid.SetRow(lbl_sin_fecha_planificacion, 0);
            gridFechaPlanificacion.Children.Add(lbl_sin_fecha_planificacion);

            datePickerPlanificacion = new global::BravoVia.Controls.NullableDateTimePicker.NullableDateTimePicker
            {
                Format = "dd-MM-yyyy",
                Margin = new Thickness(4),
                Style = (Style)Resource("DateViewPicker"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = (double)Resource("MediumSize")
            };
            Grid.SetColumn(datePickerPlanificacion, 0);
            datePickerPlanificacion.SetBinding(global::BravoVia.Controls.NullableDateTimePicker.NullableDateTimePicker.NullableDataProperty,
                new Binding("FechaPlanificacionSelected", BindingMode.TwoWay));
            datePickerPlanificacion.SetBinding(DatePicker.DateProperty, new Binding("FechaPlanificacionSelected", BindingMode.TwoWay));
            datePickerPlanificacion.SetBinding(VisualElement.OpacityProperty, new Binding("OpacityFechaPlanificacion"));
            datePickerPlanificacion.DateSelected += DatePickerPlanificacion_DateSelected;
            gridFechaPlanificacion.Children.Add(datePickerPlanificacion);

            timePickerPlanificacion = new TimePicker
            {
                Format = "HH:mm",
                Margin = new Thickness(4),
                HorizontalOptions = LayoutOptions.End,
                FontSize = (double)Resource("MediumSize")
            };
            Grid.SetColumn(timePickerPlanificacion, 1);
            timePickerPlanificacion.SetBinding(TimePicker.TimeProperty, new Binding("HoraPlanificacion", BindingMode.TwoWay));
            timePickerPlanificacion.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibilityHoraPlanificacion"));
            gridFechaPlanificacion.Children.Add(timePickerPlanificacion);

            masDatosLayout.Children.Add(gridFechaPlanificacion);

            masDatosLayout.Children.Add(CreateLabel("FechaEjecucion", 2));

            var gridFechaEjecucion = new Grid();
            Grid.SetRow(gridFechaEjecucion, 3);
            gridFechaEjecucion.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridFechaEjecucion.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var lbl_sin_fecha_utc = CreateSinFechaLabel("VisibilityHora");
            Grid.SetColumn(lbl_sin_fecha_utc, 0);
            gridFechaEjecucion.Children.Add(lbl_sin_fecha_utc);

            datePickerUTC = new global::BravoVia.Controls.NullableDateTimePicker.NullableDateTimePicker
            {
                Format = "dd-MM-yyyy",
                Margin = new Thickness(4),
                Style = (Style)Resource("DateViewPicker"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = (double)Resource("MediumSize")
            };
            Grid.SetColumn(datePickerUTC, 0);
            datePickerUTC.DateSelected += DatePickerUTC_DateSelected;
            datePickerUTC.SetBinding(global::BravoVia.Controls.NullableDateTimePicker.NullableDateTimePicker.NullableDataProperty,
                new Binding("FechaUTCSelected", BindingMode.TwoWay));
            datePickerUTC.SetBinding(VisualElement.OpacityProperty, new Binding("OpacityFecha"));
            datePickerUTC.SetBinding(DatePicker.DateProperty, new Binding("FechaUTCSelected", BindingMode.TwoWay));
            gridFechaEjecucion.Children.Add(datePickerUTC);

            timePickerUTC = new TimePicker
            {
                Margin = new Thickness(4),
                Format = "HH:mm",
                HorizontalOptions = LayoutOptions.End,
                FontSize = (double)Resource("MediumSize")
            };
            Grid.SetColumn(timePickerUTC, 1);
            timePickerUTC.SetBinding(TimePicker.TimeProperty, new Binding("HoraUTC", BindingMode.TwoWay));
            timePickerUTC.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibilityHora"));
            gridFechaEjecucion.Children.Add(timePickerUTC);

            masDatosLayout.Children.Add(gridFechaEjecucion);

            masDatosLayout.Children.Add(CreateLabel("NumReferencia", 4));

            var entryNumReferencia = new Entry { Style = (Style)Resource("EditViewEntry") };
            Grid.SetRow(entryNumReferencia, 5);
            masDatosLayout.Children.Add(entryNumReferencia);

            masDatosLayout.Children.Add(CreateLabel("SeleccioneEscandallo", 6));

            var gridEscandallo = new Grid();
            Grid.SetRow(gridEscandallo, 7);
            gridEscandallo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridEscandallo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            escandalloPicker = new Picker
            {
                Style = (Style)Resource("ViewPicker"),
                ItemDisplayBinding = new Binding("Nombre"),
                FontSize = (double)Resource("MediumSize"),
                IsEnabled = true
            };
            Grid.SetColumn(escandalloPicker, 0);
            escandalloPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("EscandalloEntityList", BindingMode.OneWay));
            escandalloPicker.SetBinding(Picker.SelectedItemProperty, new Binding("EscandalloSelected"));
            gridEscandallo.Children.Add(escandalloPicker);

            var deleteImage = new ImageResourceExtension { Source = ((FileImageSource)Resource("colorDelete")).File };
            deleteButton = new Image
            {
                Source = (ImageSource)((IMarkupExtension)deleteImage).ProvideValue(null),
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0, 0, 5, 0),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(deleteButton, 1);
            deleteButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("EscandalloSelected", BindingMode.OneWay, (IValueConverter)Resource("VisibilityEscandallo")));
            var deleteButtonTap = new TapGestureRecognizer();
            deleteButtonTap.Tapped += DeleteButton_Clicked;
            deleteButton.GestureRecognizers.Add(deleteButtonTap);
            gridEscandallo.Children.Add(deleteButton);

            masDatosLayout.Children.Add(gridEscandallo);

            var separador = new BoxView { Style = (Style)Resource("BoxViewSeparadorHorizontal") };
            Grid.SetRow(separador, 8);
            masDatosLayout.Children.Add(separador);

            masDatosLayout.Children.Add(CreateLabel("Observaciones", 9));

            var entryObservaciones = new Entry
            {
                Style = (Style)Resource("EditViewEntry"),
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 100
            };
            Grid.SetRow(entryObservaciones, 10);
            entryObservaciones.SetBinding(Entry.TextProperty, new Binding("Observaciones"));
            masDatosLayout.Children.Add(entryObservaciones);

            contentGrid.Children.Add(masDatosLayout);

            masDatosButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)Resource("HyperlinkButton"),
                Text = Translate("MasDatos"),
                Padding = new Thickness(5, 0),
                IsVisible = true
            };
            Grid.SetRow(masDatosButton, 7);
            masDatosButton.Clicked += MasDatos_Clicked;
            contentGrid.Children.Add(masDatosButton);

            global::Xamarin.Forms.Internals.INameScope nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Register("masDatosLayout", masDatosLayout);
            Register("datePickerPlanificacion", datePickerPlanificacion);
            Register("timePickerPlanificacion", timePickerPlanificacion);
            Register("datePickerUTC", datePickerUTC);
            Register("timePickerUTC", timePickerUTC);
            Register("escandalloPicker", escandalloPicker);
            Register("deleteButton", deleteButton);
            Register("masDatosButton", masDatosButton);

            Content = contentGrid;
        }

		private void MasDatos_Clicked(object sender, EventArgs e)
		{
            // The caption flips between MasDatos and MenosDatos by comparing it with the MasDatos
            // resource string.
            masDatosLayout.IsVisible = !masDatosLayout.IsVisible;
            masDatosButton.Text = masDatosButton.Text == BravoVia.Resources.AppResource.MasDatos ? BravoVia.Resources.AppResource.MenosDatos : BravoVia.Resources.AppResource.MasDatos;
        }

        /// <summary>
        /// Clearing the selection also empties the three operation lists held by the view model.
        /// </summary>
        private void DeleteButton_Clicked(object sender, EventArgs e)
        {
            // The display binding is dropped while the selection is cleared, and put back so the
            // recipes keep showing their names.
            escandalloPicker.ItemDisplayBinding = null;

            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).EscandalloSelected = null;
            escandalloPicker.ItemDisplayBinding = new Binding("Nombre");

            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).OpMateriaPrimaList.Clear();
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).OpRecursoList.Clear();
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).OpProductoTerminadoList.Clear();
        }

        /// <summary>
        /// Besides the two-way binding, each selection pushes the picker's Date straight to the
        /// view model.
        /// </summary>
        private void DatePickerPlanificacion_DateSelected(object sender, DateChangedEventArgs e)
        {
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).FechaPlanificacionSelected = datePickerPlanificacion.Date;
        }

        private void DatePickerUTC_DateSelected(object sender, DateChangedEventArgs e)
        {
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).FechaUTCSelected = datePickerUTC.Date;
        }
    }
}
