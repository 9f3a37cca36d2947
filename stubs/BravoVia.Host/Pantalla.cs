// Stand-in for the Android renderer: decides which pages are on screen (sending Appearing/Disappearing as the
// renderer does when a page is attached or detached) and prints the visible page as numbered lines of text.
using BravoVia.Controls.NullableDateTimePicker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rendara.XamarinViewModels;
using Xamarin.Forms;

namespace BravoVia.Host
{
    /// <summary>
    /// Una fila de una lista, tal como se numera en pantalla.
    /// </summary>
    public class Fila
    {
        public ListView Lista;
        public int Indice;
        public Cell Celda;
    }

    /// <summary>
    /// La pantalla del teléfono como texto.
    /// </summary>
    public class Pantalla
    {
        private List<Page> _visibles = new List<Page>();
        private readonly List<object> _elementos = new List<object>();
        private readonly List<string> _lineas = new List<string>();
        private readonly Func<string> _alerta;

        public Pantalla(Func<string> alerta)
        {
            _alerta = alerta;
        }

        /// <summary>
        /// El elemento con número n en la última pantalla impresa.
        /// </summary>
        public object Elemento(int n) => n >= 1 && n <= _elementos.Count ? _elementos[n - 1] : throw new ArgumentException("no element " + n);

        /// <summary>
        /// La página de arriba: el último modal o la página principal.
        /// </summary>
        public static Page Raiz()
        {
            var principal = Application.Current?.MainPage;
            return principal?.Navigation.ModalStack.LastOrDefault() ?? principal;
        }

        /// <summary>
        /// Las páginas que el renderer tiene puestas: de un menú y detalle, las dos; de una navegación o unas
        /// pestañas, la actual.
        /// </summary>
        private static void Cadena(Page pagina, List<Page> lista)
        {
            if (pagina == null)
                return;
            lista.Add(pagina);
            if (pagina is FlyoutPage menuDetalle)
            {
                Cadena(menuDetalle.Flyout, lista);
                Cadena(menuDetalle.Detail, lista);
            }
            else if (pagina is IPageContainer<Page> contenedor)
                Cadena(contenedor.CurrentPage, lista);
        }

        /// <summary>
        /// Las páginas que dejan la pantalla desaparecen y las que llegan aparecen, como al quitar o poner su renderer.
        /// </summary>
        public void Sincronizar()
        {
            var nuevas = new List<Page>();
            Cadena(Raiz(), nuevas);
            foreach (var pagina in Enumerable.Reverse(_visibles).Where(p => !nuevas.Contains(p)).ToList())
                pagina.SendDisappearing();
            _visibles = nuevas;
            foreach (var pagina in nuevas)
            {
                pagina.IsPlatformEnabled = true;
                pagina.SendAppearing();
            }
        }

        /// <summary>
        /// La página cuyo contenido se ve (el menú si está abierto, si no el detalle; en una navegación, la actual)
        /// y las que la contienen.
        /// </summary>
        public static Page Mostrada(out List<Page> cadena)
        {
            var pagina = Raiz();
            cadena = new List<Page> { pagina };
            while (pagina is FlyoutPage || pagina is NavigationPage)
            {
                pagina = pagina is FlyoutPage menuDetalle ? (menuDetalle.IsPresented ? menuDetalle.Flyout : menuDetalle.Detail) : ((NavigationPage)pagina).CurrentPage;
                cadena.Add(pagina);
            }
            return pagina;
        }

        /// <summary>
        /// Hay un indicador de actividad girando en la pantalla, o el view model de una página visible está ocupado.
        /// </summary>
        public bool Ocupada()
        {
            Componer();
            return _lineas.Any(l => l.EndsWith("ActivityIndicator: running")) || _visibles.Any(p => p.BindingContext is ViewModelBase modelo && modelo.Busy);
        }

        public void Imprimir()
        {
            Componer();
            Console.WriteLine(string.Join(Environment.NewLine, _lineas) + Environment.NewLine);
        }

        /// <summary>
        /// Título (con "back" si se puede volver y "menu" si hay menú), botones de la barra, pestañas, el
        /// contenido y la alerta abierta.
        /// </summary>
        private void Componer()
        {
            _lineas.Clear();
            _elementos.Clear();
            var pagina = Mostrada(out var cadena);
            if (pagina == null)
            {
                _lineas.Add("=== (no page) ===");
                return;
            }
            var navegacion = cadena.OfType<NavigationPage>().LastOrDefault();
            var menuDetalle = Raiz() as FlyoutPage;
            _lineas.Add("=== " + (string.IsNullOrEmpty(pagina.Title) ? pagina.GetType().Name : pagina.Title) + " ==="
                + (navegacion?.Navigation.NavigationStack.Count > 1 || Application.Current.MainPage.Navigation.ModalStack.Count > 0 ? " (back)" : "")
                + (menuDetalle == null ? "" : menuDetalle.IsPresented ? " (menu open)" : " (menu)"));
            foreach (var item in cadena.SelectMany(p => p.ToolbarItems).Where(t => t.IsEnabled))
                Numerar(item, "", "ToolbarItem: " + (string.IsNullOrEmpty(item.Text) ? NombreImagen(item.IconImageSource) : item.Text));
            if (pagina is TabbedPage pestanas)
            {
                _lineas.Add("Tabs: " + string.Join("  ", pestanas.Children.Select((p, k) => (k + 1) + "." + p.Title + (p == pestanas.CurrentPage ? "*" : ""))));
                pagina = pestanas.CurrentPage;
            }
            Recorrer(pagina, "", false);
            if (_alerta() is string alerta)
                _lineas.Add(alerta);
        }

        private void Numerar(object elemento, string sangria, string texto)
        {
            _elementos.Add(elemento);
            _lineas.Add(sangria + "[" + _elementos.Count + "] " + texto.Replace("\r\n", " / ").Replace("\n", " / "));
        }

        private static IEnumerable<Element> Hijos(Element elemento)
        {
            if (elemento is Grid rejilla)
                return rejilla.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).ToList();
            if (elemento is ContentPage pagina)
                return new Element[] { pagina.Content };
            return ((IElementController)elemento).LogicalChildren.ToList();
        }

        private static bool Oculto(Element elemento) => elemento == null || elemento is VisualElement visual && !visual.IsVisible;

        /// <summary>
        /// Recorre el árbol visible; dentro de una fila las etiquetas ya van en la línea de la fila.
        /// </summary>
        private void Recorrer(Element elemento, string sangria, bool enFila)
        {
            if (Oculto(elemento))
                return;
            var toque = elemento is View vista && vista.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            var marca = toque ? " (tap)" : "";
            var inactivo = elemento is VisualElement visual && !visual.IsEnabled ? " (disabled)" : "";
            string texto = null;
            switch (elemento)
            {
                case Label etiqueta:
                    texto = toque || !enFila && !string.IsNullOrEmpty(TextoEtiqueta(etiqueta)) ? "Label" + marca + ": " + TextoEtiqueta(etiqueta) : "";
                    break;
                case Entry entrada:
                    texto = "Entry" + (entrada.IsPassword ? " (password): \"" + new string('*', entrada.Text?.Length ?? 0) : ": \"" + entrada.Text) + "\"" + Sugerencia(entrada.Placeholder);
                    break;
                case Editor editor:
                    texto = "Editor: \"" + editor.Text + "\"" + Sugerencia(editor.Placeholder);
                    break;
                case SearchBar busqueda:
                    // Como el SearchView de Android, la barra empieza con el texto vacío, no null.
                    if (busqueda.Text == null)
                        ((IElementController)busqueda).SetValueFromRenderer(SearchBar.TextProperty, "");
                    texto = "SearchBar: \"" + busqueda.Text + "\"" + Sugerencia(busqueda.Placeholder);
                    break;
                case Picker selector:
                    Numerar(elemento, sangria, "Picker" + (string.IsNullOrEmpty(selector.Title) ? "" : " \"" + selector.Title + "\"") + ": "
                        + (selector.SelectedIndex >= 0 && selector.SelectedIndex < selector.Items.Count ? selector.Items[selector.SelectedIndex] : "-") + inactivo);
                    _lineas.AddRange(selector.Items.Select((opcion, k) => sangria + "      " + (k + 1) + ". " + opcion));
                    return;
                case Switch interruptor:
                    texto = "Switch: " + (interruptor.IsToggled ? "on" : "off");
                    break;
                case NullableDateTimePicker fechaNula:
                    texto = "DatePicker: " + (fechaNula.GetValue(NullableDateTimePicker.NullableDataProperty) is DateTime valor ? valor.ToString("dd/MM/yyyy") : "-");
                    break;
                case DatePicker fecha:
                    texto = "DatePicker: " + fecha.Date.ToString("dd/MM/yyyy");
                    break;
                case TimePicker hora:
                    texto = "TimePicker: " + DateTime.Today.Add(hora.Time).ToString("HH:mm");
                    break;
                case Button boton:
                    texto = "Button: " + (string.IsNullOrEmpty(boton.Text) ? NombreImagen(boton.ImageSource) : boton.Text);
                    break;
                case ImageButton botonImagen:
                    texto = "ImageButton: " + NombreImagen(botonImagen.Source);
                    break;
                case Image imagen:
                    texto = toque ? "Image (tap): " + NombreImagen(imagen.Source) : "";
                    break;
                case ActivityIndicator actividad:
                    if (actividad.IsRunning)
                        _lineas.Add(sangria + "ActivityIndicator: running");
                    return;
                case ListView lista:
                    Filas(lista, sangria);
                    return;
            }
            if (texto == null && toque)
                texto = elemento.GetType().Name + " (tap)" + (elemento is BoxView caja ? " " + caja.Color.ToHex() : "");
            if (!string.IsNullOrEmpty(texto))
                Numerar(elemento, sangria, texto + inactivo);
            if (texto == null || texto.EndsWith(" (tap)"))
                foreach (var hijo in Hijos(elemento))
                    Recorrer(hijo, sangria, enFila);
        }

        /// <summary>
        /// Cada fila con los textos de sus etiquetas; sus botones y entradas van debajo con su propio número.
        /// </summary>
        private void Filas(ListView lista, string sangria)
        {
            var filas = lista.TemplatedItems;
            Recorrer(lista.Header as Element, sangria, false);
            _lineas.Add(sangria + "ListView: " + filas.Count + " rows");
            for (int i = 0; i < filas.Count; i++)
            {
                var celda = filas[i];
                var textos = new List<string>();
                if (celda is TextCell celdaTexto)
                    textos.AddRange(new[] { celdaTexto.Text, celdaTexto.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                Textos((celda as ViewCell)?.View, textos);
                Numerar(new Fila { Lista = lista, Indice = i, Celda = celda }, sangria + "  ", "Row " + (i + 1) + ": " + string.Join(" | ", textos)
                    + (lista.SelectedItem != null && lista.SelectedItem == celda.BindingContext ? " (selected)" : ""));
                Recorrer((celda as ViewCell)?.View, sangria + "      ", true);
            }
            Recorrer(lista.Footer as Element, sangria, false);
        }

        private static void Textos(Element elemento, List<string> textos)
        {
            if (Oculto(elemento))
                return;
            if (elemento is Label etiqueta && !string.IsNullOrEmpty(TextoEtiqueta(etiqueta)))
                textos.Add(TextoEtiqueta(etiqueta));
            foreach (var hijo in Hijos(elemento))
                Textos(hijo, textos);
        }

        private static string TextoEtiqueta(Label etiqueta) =>
            etiqueta.FormattedText != null ? string.Concat(etiqueta.FormattedText.Spans.Select(s => s.Text)) : etiqueta.Text;

        private static string Sugerencia(string texto) => string.IsNullOrEmpty(texto) ? "" : " (placeholder: " + texto + ")";

        /// <summary>
        /// El nombre de la imagen: su fichero, su dirección o el recurso incrustado del que sale.
        /// </summary>
        public static string NombreImagen(ImageSource fuente)
        {
            var nombre = fuente is FileImageSource fichero ? fichero.File : fuente is UriImageSource direccion ? direccion.Uri?.ToString()
                : fuente is StreamImageSource flujo ? TextoDeCierre(flujo.Stream, 0) : null;
            if (string.IsNullOrEmpty(nombre))
                return "(image)";
            var partes = nombre.Split('.');
            return partes.Length > 2 ? partes[partes.Length - 2] + "." + partes[partes.Length - 1] : nombre;
        }

        /// <summary>
        /// ImageSource.FromResource guarda el nombre del recurso en el cierre de su delegado.
        /// </summary>
        private static string TextoDeCierre(Delegate delegado, int nivel)
        {
            if (delegado?.Target == null || nivel > 3)
                return null;
            foreach (var campo in delegado.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var valor = campo.GetValue(delegado.Target);
                if (valor is string texto || valor is Delegate interior && (texto = TextoDeCierre(interior, nivel + 1)) != null)
                    return texto;
            }
            return null;
        }
    }
}
