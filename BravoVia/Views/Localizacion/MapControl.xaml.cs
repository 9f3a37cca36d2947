/*
 * Draws a tinted, rounded box for each location in a bound collection, with a two-line
 * code-and-name label, on top of an image. Each box is placed by the location's coordinates and
 * sized by its width and height. Setting Locations rebuilds every zone in a fresh AbsoluteLayout
 * inside locationsGrid, and setting Imagen swaps areaMapa's source. Tapping a box or its label
 * plays a short press animation and then puts that location into Localizacion.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Rendara.UtilsBase;
using Rendara.XamarinViewModelsBase;
using BravoVia.Model.EntidadesQuatera.Areas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Localizacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapControl : ContentView
    {
        private IUtilsService utilsService;
        /// <summary>
        /// FillMapControl is the change callback, so the zones are rebuilt only when a different
        /// collection is assigned.
        /// </summary>
        public static readonly BindableProperty LocationsProperty =
            BindableProperty.Create(nameof(Locations), typeof(ObservableCollection<LocalizacionesEntity>), typeof(MapControl), null, BindingMode.OneWay, null, FillMapControl);

        public static readonly BindableProperty ImagenProperty =
            BindableProperty.Create(nameof(Imagen), typeof(ImageSource), typeof(MapControl), null, BindingMode.OneWay, null, FillImageControl);


        /// <summary>
        /// There is no change callback here; the control sets this value itself when a zone is
        /// tapped.
        /// </summary>
        public static readonly BindableProperty LocalizacionProperty =
            BindableProperty.Create(nameof(Localizacion), typeof(LocalizacionesEntity), typeof(MapControl), null, BindingMode.OneWay, null);



        private static void FillImageControl(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as MapControl;
            if (control == null) return;
            control.areaMapa.Source = (ImageSource)newValue;
        }

        private static void FillMapControl(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as MapControl;
            if (control == null) return;
            var locations= (ObservableCollection<LocalizacionesEntity>)newValue;
            // Clearing first means each new collection replaces the zones rather than stacking on
            // them. A null collection only clears them, and items added to the
            // same collection later are not drawn, since only a change of the property is handled.
            control.locationsGrid.Children.Clear();
            if (locations == null) return;
            control.ContruirLocalizaciones(locations);
        }

        /// <summary>
        /// All zones share one layout, which is added to the grid only after it is filled. Each
        /// label is added after its box, so it is drawn above it.
        /// </summary>
        private void ContruirLocalizaciones(ObservableCollection<LocalizacionesEntity> locations)
        {
            var layout = new AbsoluteLayout();
            
            foreach (var location in locations)
            {
              
                var box = ConstruirBox(location);
                var label = ConstruirLabel(location);
                AddEvent(box, label, location);
                layout.Children.Add(box);
                layout.Children.Add(label);

            }

            locationsGrid.Children.Add(layout);
        }

        /// <summary>
        /// One recognizer is shared by the box and the label, so tapping either the coloured area
        /// or its text has the same effect.
        /// </summary>
        private void AddEvent(BoxView box,Label label,LocalizacionesEntity location)
        {
            var recognizer = new TapGestureRecognizer();
            recognizer.Tapped += async (sender, e) =>
            {
                // The box shrinks to 0.8 and brightens to 0.6 over 60 ms. It then returns to full
                // size and to 0.4, the resting opacity set in ConstruirBox.
                await Task.WhenAll(
                box.ScaleTo(0.8, 60, Easing.CubicOut)
                ,
                box.FadeTo(0.6, 60));

                await Task.WhenAll(
                  box.ScaleTo(1, 60, Easing.CubicIn),
                   box.FadeTo(0.4, 60)
                );

                // A bindable property raises its change only when the value differs. Clearing it
                // first lets a second tap on the same location still report a change.
                this.Localizacion = null;
                this.Localizacion = location;


            };

            box.GestureRecognizers.Add(recognizer);
            label.GestureRecognizers.Add(recognizer);
        }



        /// <summary>
        /// The label shares the box's translation, and its margin of 10 keeps the text inset from
        /// the box's corner.
        /// </summary>
        private Label ConstruirLabel(LocalizacionesEntity location)
        {
            Span span = new Span()
            {
                Text = $"{location.Codigo}{Environment.NewLine}{location.Nombre}"
            };

            var formated = new FormattedString();
            formated.Spans.Add(span);


            return new Label()
            {
                TranslationX = location.XCoord,
                TranslationY = location.YCoord,
                TextColor = Color.White,
                FormattedText = formated,
                Margin=new Thickness(10)
            };
        }

        private BoxView ConstruirBox(LocalizacionesEntity location)
        {
            // Color.FromHex parses the entity's colour string. The opacity of 0.4 lets the image
            // under the zone show through.
            return new BoxView()
            {
                Color = Color.FromHex(location.Color),
                TranslationX = location.XCoord,
                TranslationY = location.YCoord,
                WidthRequest = location.Width,
                HeightRequest = location.Height,
                Opacity=0.4,
                CornerRadius=10
            };
        }

        public LocalizacionesEntity Localizacion
        {
            get { return (LocalizacionesEntity)GetValue(LocalizacionProperty); }
            set { SetValue(LocalizacionProperty, value); }
        }

        public ObservableCollection<LocalizacionesEntity> Locations
        {
            get { return (ObservableCollection<LocalizacionesEntity>)GetValue(LocationsProperty); }
            set { SetValue(LocationsProperty, value); }
        }

        public ImageSource Imagen
        {
            get { return (ImageSource)GetValue(ImagenProperty); }
            set { SetValue(ImagenProperty, value); }
        }
        


        public MapControl()
        {
            // InitializeComponent creates areaMapa and locationsGrid from the XAML, and both
            // property callbacks write to them.
            InitializeComponent();
            utilsService = Locator.Instance.Resolve<IUtilsService>();
            
        }
    }
}
