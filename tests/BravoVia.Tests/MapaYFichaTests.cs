/*
 * Drives the logged-in app through the cellar map, a location's sections and containers, the
 * container searcher and the container card, and checks the text of the screens it prints. Every
 * test hands its commands to Pantallas, which runs the login of SesionTests.Entrar first. p[i] is
 * the screen after the i-th command, counted from zero. A "tap N" acts on element [N] of the
 * screen printed just before it, so the numbers shift as buttons appear or disappear.
 */
using System.Linq;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// Jobs 15 to 18: the cellar map, a location's sections and containers, the container search and the
    /// container card, through the program as it runs.
    /// </summary>
    public class MapaYFichaTests
    {
        /// <summary>
        /// Logs in, runs the commands and returns the screen printed after each of them.
        /// </summary>
        static string[] Pantallas(params string[] ordenes) => Programa.Pantallas(SesionTests.Entrar, ordenes);

        [Fact]
        public void J15_Mapa_PasaDeAreaYAbreLaLocalizacion()
        {
            // p[0] is the first area, with two locations and no previous button. p[1] is the last
            // area, with no next button. p[2] is the first area again, and p[3] is the location
            // opened from it.
            var p = Pantallas("tap 3", "tap 5", "tap 3", "tap 2");
            Assert.Contains("Label (tap): N-A / Fila A", p[0]);
            Assert.Contains("Label (tap): N-B / Fila B", p[0]);
            Assert.DoesNotContain("prev.png", p[0]);
            Assert.Contains("Label (tap): B-1 / Rima 1", p[1]);
            Assert.DoesNotContain("next.png", p[1]);
            Assert.Contains("Label (tap): N-A / Fila A", p[2]);
            Assert.Contains("=== Localización ===", p[3]);
            Assert.Contains("Label: Fila A", p[3]);
        }

        [Fact]
        public void J15_Mapa_SinServidorNoDejaLasLocalizacionesDelAreaAnterior()
        {
            // "!detener" runs before the area change, so p[1] has moved to the next area, still
            // lists none of the first area's locations, and shows no error.
            var p = Pantallas("tap 3", "!detener", "tap 5");
            Assert.Contains("ImageButton: prev.png", p[1]);
            Assert.DoesNotContain("Fila A", p[1]);
            Assert.DoesNotContain("! Error", p[1]);
        }

        [Fact]
        public void J16_Localizacion_EligeSeccionYFiltraEnvases()
        {
            // A location with no sections shows its containers with no picker (p[1]). One that has
            // sections starts with none chosen (p[3]). Typing "d02" against the code D02 leaves
            // one row, so the filter ignores case.
            var p = Pantallas("tap 3", "tap 4", "back", "tap 2", "choose 2 1", "type 3 d02");
            Assert.DoesNotContain("Picker", p[1]);
            Assert.Contains("Row 1: D04 |", p[1]);
            Assert.Contains("Picker \"Seleccione una sección\": -", p[3]);
            Assert.Contains("Label: Fila A / Sección A1", p[4]);
            Assert.Contains("ListView: 2 rows", p[4]);
            Assert.Contains("Row 1: D02 |", p[5]);
            Assert.Contains("ListView: 1 rows", p[5]);
        }

        [Fact]
        public void J16_Localizacion_ElMismoEnvaseSeAbreOtraVez()
        {
            var p = Pantallas("tap 3", "tap 2", "choose 2 1", "tap 4", "back", "tap 4");
            Assert.Contains("=== Envases ===", p[5]);
            Assert.Contains("Label: D01", p[5]);
        }

        [Fact]
        public void J17_BuscadorEnvases_MinimoNoEncontradoYFicha()
        {
            // Each alert is printed across two screens, so the minimum-length text is looked for
            // in p[1] + p[2]. The two "ok" commands dismiss it.
            var p = Pantallas("tap 2", "search 1", "ok", "ok", "type 1 xyz", "search 1", "ok", "type 1 D02", "search 1", "tap 2");
            Assert.Contains("La búsqueda necesita al menos 3 caracteres.", p[1] + p[2]);
            Assert.Contains("No se han encontrado registros.", p[5]);
            Assert.Contains("Row 1: D02 | Depósito 2 |", p[8]);
            Assert.Contains("ListView: 1 rows", p[8]);
            Assert.Contains("=== Envases ===", p[9]);
            Assert.Contains("Label: D02", p[9]);
        }

        [Fact]
        public void J18_Ficha_CabeceraAnaliticasYMovimientos()
        {
            // p[3] is the card header, with thousands shown as "3.000" and analytics as "5,2000".
            // "tap 9" opens the extra data (p[4]) and "tap 14" hides it again (p[5]). On the
            // movements tab the newer movement comes first, and the origin side's volume is
            // negative.
            var p = Pantallas("tap 3", "tap 2", "choose 2 1", "tap 5", "tap 9", "tap 14", "tab 2");
            Assert.Contains("Label: D02\n", p[3]);
            Assert.Contains("Label: Nave de depósitos", p[3]);
            Assert.Contains("Label: Producto: Tinto Tempranillo 2023", p[3]);
            Assert.Contains("Label: Cantidad actual: 3.000 L", p[3]);
            Assert.Contains("Label: Lote: 261118TIN23D02000004", p[3]);
            Assert.Contains("Label: Grado: 13.5", p[3]);
            Assert.Contains("Row 2: Acidez total | 5,2000", p[3]);
            Assert.Contains("Label: Capacidad máxima: 10.000 L", p[4]);
            Assert.Contains("Button: Menos datos", p[4]);
            Assert.Contains("Button: Más datos", p[5]);
            Assert.Contains("Row 1: 10/12/2026 | Trasiego | 07:00 | Tinto Tempranillo 2023 | Volumen de la operación: -225 L | Origen |", p[6]);
            Assert.Contains("Row 2: 18/11/2026 | Trasiego | 09:30 | Tinto Tempranillo 2023 | Volumen de la operación: 3.000 L | Destino |", p[6]);
        }
    }
}
