using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Rendara.XamarinServiciosWeb;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// The REST client's rules (Rendara.XamarinServiciosWeb.ApiClient): what a call sends and how it reads the answer,
    /// against a listener on loopback that answers each request with the body given.
    /// </summary>
    public class ApiClientTests
    {
        /// <summary>
        /// Makes the call and answers it; returns the request as "METHOD url body" and the call's result.
        /// </summary>
        static async Task<(string, T)> Llamar<T>(string respuesta, Func<ApiClient, Task<T>> llamada)
        {
            var puerto = new TcpListener(IPAddress.Loopback, 0);
            puerto.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)puerto.LocalEndpoint).Port;
            puerto.Stop();
            using var escucha = new HttpListener();
            escucha.Prefixes.Add(url + "/");
            escucha.Start();
            var contexto = escucha.GetContextAsync();
            var resultado = llamada(new ApiClient(url));
            var c = await contexto;
            var peticion = c.Request.HttpMethod + " " + c.Request.RawUrl + " " + new StreamReader(c.Request.InputStream).ReadToEnd();
            c.Response.ContentType = "application/json";
            c.Response.Close(Encoding.UTF8.GetBytes(respuesta), false);
            return (peticion, await resultado);
        }

        [Fact]
        public async Task LaConsultaDeLaRutaSeConservaYSeLeSumanLosParametros()
        {
            Assert.Equal(("GET /api/v3/envases?id=7 ", true), await Llamar("true", c => c.GetAsyncV3<bool>("/api/v3/envases?id=7", "t")));
            var (peticion, _) = await Llamar("true", c => c.GetAsyncV3<bool>("/api/v3/envases?id=7", "t", new System.Collections.Generic.Dictionary<string, string> { ["numItems"] = "5" }));
            Assert.Equal("GET /api/v3/envases?id=7&numItems=5 ", peticion);
        }

        [Fact]
        public async Task Borrar_EnviaElContenidoYDevuelveSiSeHaBorrado()
        {
            Assert.Equal(("DELETE /api/v3/envases {\"Id\":7}", true), await Llamar("", c => c.DeleteAsyncV3<bool, object>("/api/v3/envases", "t", new { Id = 7 })));
            // V2 with a response type other than bool: the envelope's success is what comes back.
            Assert.Equal((object)true, (await Llamar("{\"success\":true,\"response\":\"borrado\"}", c => c.DeleteAsyncV2<string, object>("/api/v2/envases", "t", new { Id = 7 }))).Item2);
            // A success status with an empty body is a delete done.
            Assert.True((await Llamar("", c => c.DeleteAsyncV3("/api/v3/envases", "t"))).Item2);
            Assert.True((await Llamar("", c => c.DeleteAsyncV2<bool, object>("/api/v2/envases", "t"))).Item2);
        }
    }
}
