using System.IO;
using System.Text;
using Rendara.AzureStorage;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// Job 20: Options sends the local database for diagnosis to the subscription's storage container
    /// (Azurite on 127.0.0.1, started by test.sh).
    /// </summary>
    public class OpcionesTests
    {
        [Fact]
        public void Diagnostico_SubeLaBaseDeDatosAlContenedorDeLaSuscripcion()
        {
            using var programa = new Programa();
            var salida = programa.Correr(SesionTests.Entrar[0], SesionTests.Entrar[1], SesionTests.Entrar[2], SesionTests.Entrar[3], "tap 4", "tap 2");
            Assert.Contains("! Alert: Diagnóstico enviado.", salida);

            var blob = AzureStorage.ObtenerBlob(AzureStorage.StorageAccount.Default, "bodega", "AppBravoVia/1/" + Path.GetFileName(programa.BaseDatos)).Result;
            Assert.StartsWith("SQLite format 3", Encoding.ASCII.GetString(blob, 0, 15));
        }

        [Fact]
        public void Diagnostico_SinServidorAvisaDeQueNoHayConexion()
        {
            using var programa = new Programa();
            var salida = programa.Correr(SesionTests.Entrar[0], SesionTests.Entrar[1], SesionTests.Entrar[2], SesionTests.Entrar[3], "tap 4", "!detener", "tap 2");
            Assert.Contains("! Alert: Sin conexión - Necesita conexión a internet para esta acción.", salida);
        }
    }
}
