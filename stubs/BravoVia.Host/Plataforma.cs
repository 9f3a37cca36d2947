// Stand-in for the Android head (006) and its renderer: the platform services that Xamarin.Forms asks of a
// platform (main-thread loop, timers, sizes, hashes), the system resources, and the database path.
using Rendara.XamarinSqliteBase;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BravoVia.Host
{
    /// <summary>
    /// El hilo de la interfaz: una cola de trabajos que el hilo principal ejecuta uno a uno, como el looper de
    /// Android. Las continuaciones de los await vuelven aquí.
    /// </summary>
    public class BucleUI : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _cola = new BlockingCollection<Action>();

        /// <summary>
        /// Se llama tras cada trabajo, para que la pantalla note los cambios de página.
        /// </summary>
        public Action DespuesDeCadaTrabajo { get; set; }

        public override void Post(SendOrPostCallback d, object state) => _cola.Add(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Ejecuta un trabajo si llega alguno antes de la espera.
        /// </summary>
        public bool EjecutarUno(int esperaMs)
        {
            if (!_cola.TryTake(out var trabajo, esperaMs))
                return false;
            Ejecutar(trabajo);
            return true;
        }

        /// <summary>
        /// Un error se muestra y no para la aplicación.
        /// </summary>
        public void Ejecutar(Action trabajo)
        {
            foreach (var paso in new[] { trabajo, DespuesDeCadaTrabajo })
            {
                try
                {
                    paso?.Invoke();
                }
                catch (Exception ex)
                {
                    var causa = ex.GetBaseException();
                    Console.WriteLine("! Error: " + ex.GetType().Name + ": " + ex.Message + (causa != ex ? " <- " + causa.GetType().Name + ": " + causa.Message : ""));
                }
            }
        }
    }

    /// <summary>
    /// Lo que Xamarin.Forms pide a la plataforma (Device.PlatformServices).
    /// </summary>
    public class ServiciosPlataforma : IPlatformServices
    {
        private readonly BucleUI _bucle;

        public ServiciosPlataforma(BucleUI bucle)
        {
            _bucle = bucle;
        }

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => _bucle.Post(_ => action(), null);
        public Ticker CreateTicker() => new TickerHost();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        /// <summary>
        /// Los tamaños con nombre de Android, en sp, en el orden de NamedSize.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            new double[] { 14, 10, 14, 17, 22, 16, 96, 24, 16, 12 }[(int)size];

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no image downloads on the host");
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the host");
        public void OpenUriAction(Uri uri) => Console.WriteLine("(open " + uri + ")");
        public void QuitApplication() => Environment.Exit(0);
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        /// <summary>
        /// Cada vuelta del temporizador se ejecuta en el hilo de la interfaz; si devuelve false se para.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer temporizador = null;
            temporizador = new Timer(_ => _bucle.Post(__ =>
            {
                if (callback())
                    temporizador.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    temporizador.Dispose();
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>
    /// Sin pantalla no hay animaciones: como Android con las animaciones desactivadas, terminan al momento.
    /// </summary>
    public class TickerHost : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer() => Device.BeginInvokeOnMainThread(SendFinish);

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>
    /// Los recursos del sistema que Application pide al crearse.
    /// </summary>
    public class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// La ruta de la base de datos: BRAVOVIA_DB, o BravoVia.db3 en los datos locales del usuario (o la carpeta actual).
    /// </summary>
    public class ClienteSqlite : ISqliteClientService
    {
        public string GetPath()
        {
            var ruta = Environment.GetEnvironmentVariable("BRAVOVIA_DB");
            if (!string.IsNullOrEmpty(ruta))
                return ruta;
            var carpeta = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            carpeta = string.IsNullOrEmpty(carpeta) ? Directory.GetCurrentDirectory() : carpeta;
            Directory.CreateDirectory(carpeta);
            return Path.Combine(carpeta, "BravoVia.db3");
        }
    }
}
