using System.Linq;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// Job 19: each record picker of a new operation opens its searcher, and the tapped row comes back into the
    /// field that opened it. The warehouse searcher has no caller in the app, so it has no test here.
    /// </summary>
    public class BuscadoresTests
    {
        /// <summary>
        /// Logs in and opens a new operation (Registro de operaciones, add button).
        /// </summary>
        static readonly string[] NuevaOperacion = SesionTests.Entrar.Concat(new[] { "tap 1", "tap 11" }).ToArray();

        /// <summary>
        /// Runs the commands in a new operation and returns the screen printed after each of them.
        /// </summary>
        static string[] Pantallas(params string[] ordenes) => Programa.Pantallas(NuevaOperacion, ordenes);

        [Fact]
        public void EnvasesConProducto_LaXBorraElEnvase()
        {
            var p = Pantallas("tab 2", "tap 4", "search 1", "tap 3", "tap 4");
            Assert.Contains("Entry: \"\" (disabled)\n[4] ImageButton: search.png", p[4]);
        }

        [Fact]
        public void ProductoResultante_LlenaElProducto()
        {
            var p = Pantallas("tab 3", "tap 11", "type 1 tinto", "search 1", "tap 2");
            Assert.Contains("=== Seleccione un producto ===", p[1]);
            Assert.Contains("Row 1: TIN23 |", p[3]);
            Assert.Contains("Entry: \"Tinto Tempranillo 2023\" (disabled)", p[4]);
        }

        [Fact]
        public void Compras_PideTresCaracteresYLlenaLaCompra()
        {
            var p = Pantallas("choose 5 1", "tab 2", "tap 4", "type 1 ab", "search 1", "ok", "ok", "type 1 viñ", "search 1", "tap 2");
            Assert.Contains("La búsqueda necesita al menos 3 caracteres.", p[4] + p[5]);
            Assert.Contains("ListView: 1 rows", p[8]);
            Assert.Contains("Entry: \"TIN23\" (disabled)", p[9]);
            Assert.Contains("Label: Cuenta: Viñedos del Duero S.L.", p[9]);
        }

        [Fact]
        public void Ventas_SinMinimoAvisaSiNoHay()
        {
            var p = Pantallas("choose 5 5", "tab 3", "tap 4", "type 1 xyz", "search 1", "ok", "type 1 ", "search 1");
            Assert.Contains("No se han encontrado registros.", p[4]);
            Assert.Contains("ListView: 3 rows", p[7]);
        }

        [Fact]
        public void Recursos_PideTresCaracteres()
        {
            var p = Pantallas("choose 5 5", "tab 4", "tap 4", "type 1 bo", "search 1", "ok");
            Assert.Contains("La búsqueda necesita al menos 3 caracteres.", p[4] + p[5]);
        }
    }
}
