// Stand-in for the Android head (006) and its renderer: starts the real App as the platform does, shows the
// alerts the pages raise, and turns typed commands into the touches a person would make on the screen.
using Rendara.XamarinSqliteBase;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace BravoVia.Host
{
    public static class Program
    {
        private const string Ayuda = "commands: tap n | type n text | search n | choose n k | toggle n | date n dd/MM/yyyy | time n HH:mm | tab k | back | menu | ok [k] | cancel | quit";

        private static readonly BucleUI _bucle = new BucleUI();
        private static readonly List<object> _alertas = new List<object>();
        private static Pantalla _pantalla;

        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            SynchronizationContext.SetSynchronizationContext(_bucle);

            // Como en el paquete de Android, los ensamblados de la aplicación están cargados antes de que
            // DependencyService busque en ellos (el cargador de XAML de Xamarin.Forms.Xaml, por ejemplo).
            foreach (var nombre in typeof(App).Assembly.GetReferencedAssemblies())
                System.Reflection.Assembly.Load(nombre);

            // Lo que hace Forms.Init en Android antes de crear la aplicación.
            Device.PlatformServices = new ServiciosPlataforma(_bucle);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            DependencyService.Register<ISqliteClientService, ClienteSqlite>();
            MessagingCenter.Subscribe<Page, AlertArguments>(_bucle, Page.AlertSignalName, (pagina, alerta) => _alertas.Add(alerta));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_bucle, Page.ActionSheetSignalName, (pagina, hoja) => _alertas.Add(hoja));

            _pantalla = new Pantalla(TextoAlerta);
            _bucle.DespuesDeCadaTrabajo = _pantalla.Sincronizar;
            _bucle.Ejecutar(() =>
            {
                var app = new App();
                Application.SetCurrentApplication(app);
                app.SendStart();
            });
            Esperar();
            _pantalla.Imprimir();

            var lineas = new BlockingCollection<string>();
            new Thread(() =>
            {
                string linea;
                while ((linea = Console.ReadLine()) != null)
                    lineas.Add(linea);
                lineas.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!lineas.IsCompleted)
            {
                // Mientras no llega una orden, el hilo de la interfaz sigue trabajando.
                if (!lineas.TryTake(out var orden, 0))
                {
                    // Una alerta que llega sin orden de por medio se muestra en cuanto llega, como en el teléfono.
                    var alerta = _alertas.LastOrDefault();
                    _bucle.EjecutarUno(20);
                    if (_alertas.LastOrDefault() != alerta && _alertas.Count > 0)
                    {
                        Esperar();
                        _pantalla.Imprimir();
                    }
                    continue;
                }
                orden = orden.Trim();
                if (orden.Length == 0)
                    continue;
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + orden);
                if (orden == "quit")
                    return;
                _bucle.Ejecutar(() => Ejecutar(orden.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)));
                Esperar();
                _pantalla.Imprimir();
            }
        }

        /// <summary>
        /// Deja trabajar a la aplicación hasta que la cola lleva 300 ms vacía y no gira ningún indicador (o hay una
        /// alerta); un minuto como mucho.
        /// </summary>
        private static void Esperar()
        {
            var reloj = Stopwatch.StartNew();
            var quieto = Stopwatch.StartNew();
            while (reloj.Elapsed < TimeSpan.FromMinutes(1))
            {
                if (_bucle.EjecutarUno(50))
                    quieto.Restart();
                else if (quieto.ElapsedMilliseconds >= 300 && (_alertas.Count > 0 || !_pantalla.Ocupada()))
                    return;
            }
        }

        private static List<string> Opciones(ActionSheetArguments hoja) => hoja.Buttons.Append(hoja.Destruction).Where(b => b != null).ToList();

        private static string TextoAlerta()
        {
            switch (_alertas.LastOrDefault())
            {
                case AlertArguments alerta:
                    return "! Alert: " + (string.IsNullOrEmpty(alerta.Title) ? "" : alerta.Title + " - ") + alerta.Message
                        + (alerta.Accept != null ? "  [ok: " + alerta.Accept + "]  [cancel: " + alerta.Cancel + "]" : "  [ok: " + alerta.Cancel + "]");
                case ActionSheetArguments hoja:
                    return "! ActionSheet: " + hoja.Title + "  " + string.Join("  ", Opciones(hoja).Select((o, k) => "[ok " + (k + 1) + ": " + o + "]"))
                        + (hoja.Cancel != null ? "  [cancel: " + hoja.Cancel + "]" : "");
            }
            return null;
        }

        /// <summary>
        /// Una orden; mientras hay una alerta abierta solo se puede contestar, como con un diálogo de Android.
        /// </summary>
        private static void Ejecutar(string[] partes)
        {
            var alerta = _alertas.LastOrDefault();
            if (alerta != null && partes[0] != "ok" && partes[0] != "cancel")
                throw new InvalidOperationException("answer the alert first (ok / cancel)");
            int Numero(int i) => int.Parse(partes[i], CultureInfo.InvariantCulture);
            T Elemento<T>() => _pantalla.Elemento(Numero(1)) is T elemento ? elemento : throw new InvalidOperationException("element " + partes[1] + " is not a " + typeof(T).Name);
            string Resto() => partes.Length > 2 ? partes[2] : "";

            switch (partes[0])
            {
                case "tap":
                    Tocar(_pantalla.Elemento(Numero(1)));
                    break;
                case "type":
                    var campo = Elemento<View>();
                    Poner(campo, campo is SearchBar ? SearchBar.TextProperty : campo is InputView ? InputView.TextProperty : throw new InvalidOperationException("element " + partes[1] + " is not a text field"), Resto());
                    break;
                case "search":
                    ((ISearchBarController)Elemento<SearchBar>()).OnSearchButtonPressed();
                    break;
                case "choose":
                    Poner(Elemento<Picker>(), Picker.SelectedIndexProperty, Numero(2) - 1);
                    break;
                case "toggle":
                    Poner(Elemento<Switch>(), Switch.IsToggledProperty, !Elemento<Switch>().IsToggled);
                    break;
                case "date":
                    Poner(Elemento<DatePicker>(), DatePicker.DateProperty, DateTime.ParseExact(Resto(), new[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None));
                    break;
                case "time":
                    Poner(Elemento<TimePicker>(), TimePicker.TimeProperty, TimeSpan.ParseExact(Resto(), "hh\\:mm", CultureInfo.InvariantCulture));
                    break;
                case "tab":
                    var pestanas = Pantalla.Mostrada(out _) as TabbedPage ?? throw new InvalidOperationException("no tabs on screen");
                    pestanas.CurrentPage = pestanas.Children[Numero(1) - 1];
                    break;
                case "back":
                    Atras();
                    break;
                case "menu":
                    var menuDetalle = Pantalla.Raiz() as FlyoutPage ?? throw new InvalidOperationException("no menu on screen");
                    menuDetalle.IsPresented = !menuDetalle.IsPresented;
                    break;
                case "ok":
                case "cancel":
                    if (alerta is AlertArguments argumentos)
                        argumentos.SetResult(partes[0] == "ok" && argumentos.Accept != null);
                    else if (alerta is ActionSheetArguments hoja)
                        hoja.SetResult(partes[0] == "ok" ? Opciones(hoja)[(partes.Length > 1 ? Numero(1) : 1) - 1] : hoja.Cancel);
                    else
                        throw new InvalidOperationException("no alert on screen");
                    _alertas.Remove(alerta);
                    break;
                default:
                    Console.WriteLine(Ayuda);
                    break;
            }
        }

        /// <summary>
        /// Lo que el renderer escribe en el control cuando la persona lo cambia; un control inactivo no cambia.
        /// </summary>
        private static void Poner(VisualElement control, BindableProperty propiedad, object valor)
        {
            if (!control.IsEnabled)
                throw new InvalidOperationException("element is disabled");
            ((IElementController)control).SetValueFromRenderer(propiedad, valor);
        }

        /// <summary>
        /// Un toque según lo tocado: pulsar, elegir la fila, lanzar el gesto, cambiar el interruptor o enfocar.
        /// </summary>
        private static void Tocar(object elemento)
        {
            if (elemento is Fila fila)
            {
                fila.Lista.NotifyRowTapped(fila.Indice, fila.Celda);
                return;
            }
            if (elemento is ToolbarItem item)
            {
                ((IMenuItemController)item).Activate();
                return;
            }
            var vista = (View)elemento;
            if (!vista.IsEnabled)
                throw new InvalidOperationException("element is disabled");
            var gestos = vista.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (vista is Button boton)
                ((IButtonController)boton).SendClicked();
            else if (vista is ImageButton botonImagen)
                botonImagen.SendClicked();
            else if (gestos.Count > 0)
                gestos.ForEach(g => g.SendTapped(vista));
            else if (vista is Switch interruptor)
                Poner(interruptor, Switch.IsToggledProperty, !interruptor.IsToggled);
            else if (vista is InputView || vista is SearchBar || vista is Picker || vista is DatePicker || vista is TimePicker)
            {
                // Toma el foco y lo deja, como al tocarlo y cerrar el teclado o el selector.
                ((IVisualElementController)vista).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                ((IVisualElementController)vista).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
            else
                throw new InvalidOperationException("nothing happens on tap");
        }

        /// <summary>
        /// El botón atrás de Android: cierra el menú abierto, si no lo pide al modal de arriba (y si no lo quita) o
        /// a la página principal.
        /// </summary>
        private static void Atras()
        {
            var principal = Application.Current.MainPage;
            var modales = principal.Navigation.ModalStack;
            if (modales.Count == 0 && principal is FlyoutPage menuDetalle && menuDetalle.IsPresented)
                menuDetalle.IsPresented = false;
            else if (modales.Count > 0 && !modales.Last().SendBackButtonPressed())
                principal.Navigation.PopModalAsync();
            else if (modales.Count == 0 && !principal.SendBackButtonPressed())
                Console.WriteLine("(nothing to go back to: Android would close the app)");
        }
    }
}
