using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BravoVia.Tests
{
    /// <summary>
    /// The program as start.sh runs it: the API server stand-in on a free loopback port, then the host with
    /// the real App, fed with typed commands. Returns what the host printed.
    /// </summary>
    public sealed class Programa : IDisposable
    {
        public static readonly string Raiz = BuscarRaiz(AppContext.BaseDirectory);
        private static readonly string Configuracion = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;

        private readonly Process _servidor;
        public string Api { get; }
        public string BaseDatos { get; } = Path.Combine(Path.GetTempPath(), "bravovia-" + Guid.NewGuid().ToString("N") + ".db3");
        private readonly string _zona;

        /// <param name="zona">The host's time zone (TZ); by default the one of the tests.</param>
        public Programa(string zona = null)
        {
            _zona = zona;
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            Api = "http://127.0.0.1:" + ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            _servidor = Iniciar("stubs/ApiServer", "BravoVia.ApiServer.dll", "--urls " + Api);
            _servidor.BeginOutputReadLine();
            using (var cliente = new HttpClient())
                for (int i = 0; ; i++)
                {
                    try
                    {
                        if (cliente.GetStringAsync(Api + "/api/v3/conexion/").Result == "true")
                            break;
                    }
                    catch (AggregateException) when (i < 100)
                    {
                        Thread.Sleep(200);
                    }
                }
        }

        /// <summary>
        /// One run of the host, from its start to `quit`, with this server and database. The command
        /// `!detener` stops the server once the host has shown the screen of the command before it.
        /// </summary>
        public string Correr(params string[] ordenes)
        {
            var host = Iniciar("stubs/BravoVia.Host", "BravoVia.Host.dll", "", ("BRAVOVIA_API_URL", Api), ("BRAVOVIA_DB", BaseDatos),
                ("TZ", _zona));
            var salida = new StringBuilder();
            host.OutputDataReceived += (s, e) => { lock (salida) salida.Append(e.Data).Append('\n'); };
            host.BeginOutputReadLine();
            for (int i = 0; i < ordenes.Length; i++)
            {
                if (ordenes[i] != "!detener")
                {
                    host.StandardInput.WriteLine(ordenes[i]);
                    continue;
                }
                // The host has answered the command before once its echo is out and its output stays still.
                for (string antes = null; ; Thread.Sleep(1500))
                {
                    string ahora;
                    lock (salida) ahora = salida.ToString();
                    if (ahora == antes && ahora.Contains("> " + ordenes[i - 1]))
                        break;
                    antes = ahora;
                }
                Detener();
            }
            host.StandardInput.WriteLine("quit");
            if (!host.WaitForExit(180000))
                host.Kill(true);
            host.WaitForExit();
            lock (salida) return salida.ToString();
        }

        /// <summary>
        /// With a new server and database: runs the entry commands (a login, say), then the commands, and returns
        /// the screen printed after each of the latter.
        /// </summary>
        public static string[] Pantallas(string[] entrada, params string[] ordenes) => Pantallas(null, entrada, ordenes);

        /// <summary>
        /// The same, with the host in the time zone given (TZ).
        /// </summary>
        public static string[] Pantallas(string zona, string[] entrada, params string[] ordenes)
        {
            using var programa = new Programa(zona);
            return programa.Correr(entrada.Concat(ordenes).ToArray()).Split("\n> ").Skip(1 + entrada.Length).ToArray();
        }

        private void Detener() => _servidor.Kill(true);

        public void Dispose()
        {
            if (!_servidor.HasExited)
                _servidor.Kill(true);
            File.Delete(BaseDatos);
        }

        private static Process Iniciar(string proyecto, string dll, string argumentos, params (string, string)[] entorno)
        {
            var inicio = new ProcessStartInfo("dotnet", Path.Combine(Raiz, proyecto, "bin", Configuracion, "net10.0", dll) + " " + argumentos)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            foreach (var (nombre, valor) in entorno.Where(e => e.Item2 != null))
                inicio.Environment[nombre] = valor;
            return Process.Start(inicio);
        }

        private static string BuscarRaiz(string carpeta) =>
            File.Exists(Path.Combine(carpeta, "BravoVia.sln")) ? carpeta : BuscarRaiz(Path.GetDirectoryName(carpeta.TrimEnd('/')));
    }
}
