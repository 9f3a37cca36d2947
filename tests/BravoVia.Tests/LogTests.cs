using System.Linq;
using BravoVia.Model.LogModel;
using SQLite;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// Job 21: the errors of the jobs are written as Log rows to the app's SQLite file.
    /// </summary>
    public class LogTests
    {
        [Fact]
        public void Errores_QuedanEnLaTablaLogDeLaBaseDeDatos()
        {
            using var programa = new Programa();
            programa.Correr("type 3 bodega", "type 5 ana", "type 7 mala", "tap 10", "ok", "type 7 1234", "tap 10", "!detener", "tap 2", "type 1 abc", "search 1");

            using var conexion = new SQLiteConnection(programa.BaseDatos);
            var filas = conexion.Table<Log>().ToList();
            Assert.Contains(filas, f => f.Level == "ERROR" && f.Message.Contains("ValidateCredenciales"));
            Assert.Contains(filas, f => f.Level == "ERROR" && f.Tag.Contains("BuscadorEnvasesViewModel"));
        }
    }
}
