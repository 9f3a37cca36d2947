using Rendara.XamarinViews;
using Xamarin.Forms;
using Rendara.XamarinViewModels;
using BravoVia.ViewModels;
using BravoVia.Resources.Styles.EditViewStyles;
using BravoVia.Resources.Styles.ListViewStyles;
using BravoVia.Models;
using Rendara.StandardEntities;
using Rendara.ControlsNuGet;
using BravoVia.Resources.Styles;
using Rendara.StandardEntities.Validation;
using Rendara.StandardEntities.Validation.Rules;
// Original file: Views/RegistroOperaciones/OrigenCompraControl.xaml
namespace BravoVia.Views.RegistroOperaciones
{
    public partial class OrigenCompraViewControl : ContentView
    {
        public OrigenCompraViewControl()
        {
            InitializeComponent();
        }

        private bool ValidacionesFrame()
        {
            // Clear earlier messages first, so a field fixed since the last check no longer shows
            // a stale error.
            ClearValidationMessages();
            bool res = true;
            if (Actividad == null)
            {
                // The missing-activity error is attached to the Producto field, which is where the
                // user sees it.
                AddErrorMessage(Producto, AppResources.RequiredMessageText);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Builds the template cell for each purchase origin: text labels in the star-width column,
        /// and a delete button in the fixed 40-unit column.
        /// </summary>
        private ViewCell CrearCeldaOrigenCompra()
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
            // Spanning all three rows keeps the delete button vertically alongside the whole entry
            // rather than one line.
            Grid.SetRowSpan(btnBorrar, 3);
            btnBorrar.Clicked += BtnBorrar_Clicked;
            grid.Children.Add(btnBorrar);

            return new ViewCell { View = grid };
        }

        private Label CrearEtiqueta(string ruta, int fila)
        {
            var etiqueta = new Label();
            Grid.SetRow(etiqueta, fila);
            // Paths are resolved against each row's binding context.
            etiqueta.SetBinding(Label.TextProperty, new Binding(ruta));
            etiqueta.Style = ObtenerEstilo("EditViewLabel");
            return etiqueta;
        }

        private Style ObtenerEstilo(string clave)
        {
            // Styles defined on this view take precedence; only when the key is absent here does
            // the lookup fall back to the application-wide dictionary, where a missing key or a
            // non-Style value throws.
            if (Resources != null && Resources.TryGetValue(clave, out object estilo))
                return (Style)estilo;
            return (Style)Application.Current.Resources[clave];
        }
    }
}
