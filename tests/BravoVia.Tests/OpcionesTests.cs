using System.IO;
using Rendara.AzureStorage;
using SQLite;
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
            var salida = programa.Correr(SesionTests.Entrar[0], SesionTests.Entrar[1], "type 7 mala", "tap 10", "ok", SesionTests.Entrar[2], SesionTests.Entrar[3], "tap 4", "tap 2");
            Assert.Contains("! Alert: Diagnóstico enviado.", salida);

            // The blob holds the rows still in the WAL too: the failed login's Log row and the credentials.
            var copia = Path.GetTempFileName();
            File.WriteAllBytes(copia, AzureStorage.ObtenerBlob(AzureStorage.StorageAccount.Default, "bodega", "AppBravoVia/1/" + Path.GetFileName(programa.BaseDatos)).Result);
            using (var conexion = new SQLiteConnection(copia))
            {
                Assert.Equal(1, conexion.ExecuteScalar<int>("select count(*) from Log"));
                Assert.Equal(1, conexion.ExecuteScalar<int>("select count(*) from Credenciales"));
            }
            File.Delete(copia);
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
