using BravoVia.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DestinoVentaViewControl : ContentView
    {
        private DataTemplate CrearPlantillaDestinoVenta()
        {
            // The factory runs once per cell, so every row gets its own grid, labels and Clicked
            // subscription.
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
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The star column takes whatever width is left after the fixed 40-unit column that
                // holds the delete button.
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
                // Spanning all three rows keeps the button beside the whole entry rather than one
                // line of it.
                Grid.SetRowSpan(btnBorrar, 3);
                btnBorrar.Clicked += BtnBorrar_Clicked;
                grid.Children.Add(btnBorrar);

                return new ViewCell { View = grid };
            });
        }

        private Label CrearEtiqueta(string ruta, int fila)
        {
            var etiqueta = new Label
            {
                Style = BuscarRecurso("EditViewLabel") as Style
            };
            Grid.SetRow(etiqueta, fila);
            Grid.SetColumn(etiqueta, 0);
            // The path is resolved against the row's item, which is the cell's BindingContext.
            etiqueta.SetBinding(Label.TextProperty, new Binding(ruta));
            return etiqueta;
        }

        /// <summary>
        /// The control's own resources are checked before the application's. A key found in neither
        /// gives null, so the "as Style" casts leave the view with its default style.
        /// </summary>
        private object BuscarRecurso(string clave)
        {
            if (Resources != null && Resources.TryGetValue(clave, out var valor))
                return valor;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(clave, out valor))
                return valor;
            return null;
        }
    }
}
