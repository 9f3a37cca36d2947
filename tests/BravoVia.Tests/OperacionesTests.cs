/*
 * Drives the running app through the operations module: the list and its filters, new operations
 * with their tabs for containers, purchases, sales, resources and raw materials, operations opened
 * from the list, and the messages shown on saving. Every test starts from Ana, which logs in and
 * opens the list, and then reads the screen printed after each command, counted from zero. Times
 * in expected rows go through Fila, so the tests pass in the machine's time zone. The two tests at
 * the end pass "Europe/Madrid" first to run under a fixed offset.
 */
using System;
using System.Linq;
using Xunit;
using static BravoVia.Tests.Programa;

namespace BravoVia.Tests
{
    /// <summary>
    /// Jobs 4 to 14, the operations module, through the running program: the list and its filters, a new
    /// operation with its header, containers, purchases, sales, resources and raw materials, an operation
    /// opened from the list, and the save with its messages.
    /// </summary>
    public class OperacionesTests
    {
        /// <summary>
        /// Logs in as ana (person Ana Pérez) and opens Registro de operaciones: her two seed operations, the
        /// add button is element 11.
        /// </summary>
        static readonly string[] Ana = SesionTests.Entrar.Append("tap 1").ToArray();

        /// <summary>
        /// A seed date (UTC) as the list row shows it, in local time.
        /// </summary>
        static string Fila(int mes, int dia, int hora) => new DateTime(2026, mes, dia, hora, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("dd/MM/yyyy | HH:mm");

        /// <summary>
        /// Turning the date interval on shows an alert, which "ok" dismisses. With the range
        /// 01/11/2026 to 31/12/2030, p[4] lists both seed rows, newest first. "choose 4 5" leaves
        /// only the executed row (p[5]), and "choose 2 3" leaves none (p[6]). A "from" date after
        /// the "to" date is rejected with an alert (p[8]).
        /// </summary>
        [Fact]
        public void Lista_FiltraPorFechasEstadoYResponsable()
        {
            var p = Pantallas(Ana, "toggle 7", "ok", "date 12 31/12/2030", "ok", "date 10 01/11/2026", "choose 4 5", "choose 2 3", "ok", "date 10 01/01/2031");
            Assert.Contains("Row 1: " + Fila(12, 10, 7) + " | Trasiego | Operación planificada | Ana Pérez", p[4]);
            Assert.Contains("Row 2: " + Fila(11, 18, 8) + " | Trasiego | Operación ejecutada | Ana Pérez", p[4]);
            Assert.Contains("ListView: 1 rows\n  [13] Row 1: " + Fila(11, 18, 8), p[5]);
            Assert.Contains("! Alert: No hay registros.", p[6]);
            Assert.Contains("! Alert: La fecha desde no puede ser posterior a la fecha hasta.", p[8]);
        }

        [Fact]
        public void Lista_ConElIntervaloApagadoIgnoraLasFechas()
        {
            // With both dates set to 18/11/2026, one row remains (p[3]). Turning the interval off
            // brings back both rows (p[4]) even though the dates stay set.
            var p = Pantallas(Ana, "toggle 7", "ok", "date 10 18/11/2026", "date 12 18/11/2026", "toggle 7");
            Assert.Contains("ListView: 1 rows", p[3]);
            Assert.Contains("ListView: 2 rows", p[4]);
        }

        [Fact]
        public void Registrar_ElOrigenSigueAlTipoYLaGuardadaSaleEnLaLista()
        {
            // A new operation starts with Ana as the responsible person and the planned state
            // (p[0]). The tabs follow the chosen type: option 2 has no origin tab and option 4 has
            // one. After saving and going back, the list has a third row dated today.
            var p = Pantallas(Ana, "tap 11", "choose 5 2", "choose 5 4", "tap 9", "ok", "back", "tap 1");
            Assert.Contains("[3] Picker: Ana Pérez", p[0]);
            Assert.Contains("[7] Picker: Operación planificada", p[0]);
            Assert.Contains("Tabs: 1.Operación*  2.Destino  3.Recursos  4.Productos", p[1]);
            Assert.Contains("Tabs: 1.Operación*  2.Origen  3.Destino  4.Recursos  5.Productos", p[2]);
            Assert.Contains("! Alert: Aviso - Operación guardada.", p[3]);
            // DateTime.Now is the local date, the same one the row shows for an operation created
            // during the test.
            Assert.Contains("Row 1: " + DateTime.Now.ToString("dd/MM/yyyy") + " | ", p[6]);
            Assert.Contains(" | Trasiego | Operación planificada | Ana Pérez\n", p[6]);
            Assert.Contains("ListView: 3 rows", p[6]);
        }

        [Fact]
        public void Abrir_CargaLineasYTotalesYGuardaElNuevoEstado()
        {
            // The sequence is: open the first row, look at the origin tab, then the resources tab,
            // back to the header, change the state with "choose 7 4", and save. The origin line
            // shows a negative quantity moved, while both totals show 225. The reloaded list then
            // shows the new state.
            var p = Pantallas(Ana, "tap 9", "tab 2", "tab 4", "tab 1", "choose 7 4", "tap 9", "ok", "back", "tap 1");
            Assert.Contains("[7] Picker: Operación planificada", p[0]);
            Assert.Contains("Row 1: Envase: Depósito 2 - D02 | Cantidad movida: -225.0", p[1]);
            Assert.Contains("[11] Label: 225\n[12] Label: 225", p[1]);
            Assert.Contains("Row 1: Recurso: Jorge Martín | Cantidad: 1.0", p[2]);
            Assert.Contains("! Alert: Aviso - Operación guardada.", p[5]);
            Assert.Contains("Row 1: " + Fila(12, 10, 7) + " | Trasiego | Operación en proceso | Ana Pérez", p[8]);
        }

        [Fact]
        public void Cabecera_ElEscandalloLlenaYBorraRecursosYMateriasPrimas()
        {
            // "tap 8" makes the planning date field appear (p[1]). Choosing the first escandallo
            // fills the resources and raw materials tabs with its lines. Clearing it with "tap 20"
            // puts the picker back to "-" and empties both tabs (p[7], p[8]).
            var p = Pantallas(Ana, "tap 11", "tap 8", "choose 19 1", "tab 4", "tab 5", "tab 1", "tap 20", "tab 4", "tab 5");
            Assert.Contains("[8] Label: Fecha de planificación", p[1]);
            Assert.Contains("Row 1: Recurso: Bomba de trasiego | Cantidad: 2", p[3]);
            Assert.Contains("Row 2: Recurso: Jorge Martín | Cantidad: 4", p[3]);
            Assert.Contains("Row 1: Uva tempranillo | Almacén:  | Cantidad: 1300", p[4]);
            Assert.Contains("Row 2: Metabisulfito potásico | Almacén:  | Cantidad: 0.1", p[4]);
            Assert.Contains("[19] Picker: -\n      1. Vinificación tinto", p[6]);
            Assert.Contains("ListView: 0 rows", p[7]);
            Assert.Contains("ListView: 0 rows", p[8]);
        }

        [Fact]
        public void Cabecera_ElEscandalloSinServidorNoRompeLaPagina()
        {
            // Even with the server stopped before the choice, the escandallo is selected and the
            // page shows no error.
            var p = Pantallas(Ana, "tap 11", "tap 8", "!detener", "choose 19 1");
            Assert.Contains("[19] Picker: Vinificación tinto", p[2]);
            Assert.DoesNotContain("! Error", p[2]);
        }

        [Fact]
        public void Origen_AnadeAvisaDelRepetidoBorraYSuma()
        {
            // D01 is added with 300 and D03 with 200, so the total is 500 (p[11]). Picking D01
            // again gives an alert (p[15]). "tap 19" deletes the first row, which leaves D03 and a
            // total of 200 (p[17]).
            var p = Pantallas(Ana, "tap 11", "tab 2", "tap 4", "search 1", "tap 2", "type 6 300", "tap 16",
                "tap 4", "search 1", "tap 4", "type 6 200", "tap 16", "tap 4", "search 1", "tap 2", "tap 16", "ok", "tap 19");
            Assert.Contains("[11] Label: 500", p[11]);
            Assert.Contains("Row 1: Envase: Depósito 1 - D01 | Cantidad movida: -300 | Producto: Tinto Tempranillo 2023", p[11]);
            Assert.Contains("Row 2: Envase: Depósito 3 - D03 | Cantidad movida: -200 | Producto: Blanco Verdejo 2024", p[11]);
            Assert.Contains("! Alert: El envase ya está en la lista.", p[15]);
            Assert.Contains("ListView: 1 rows\n  [13] Row 1: Envase: Depósito 3 - D03", p[17]);
            Assert.Contains("[11] Label: 200", p[17]);
        }

        [Fact]
        public void Destino_LoteDelServidorProductoElegidoYBorrado()
        {
            // Picking container D02 fills the lot entry, so p[4] no longer shows it empty. Adding
            // it with 500 and a chosen product makes the destination total 500 (p[9]). Deleting it
            // sets the total back to 0 (p[10]).
            var p = Pantallas(Ana, "tap 11", "tab 3", "tap 4", "search 1", "tap 3", "type 6 500", "tap 11", "search 1", "tap 2", "tap 19", "tap 17",
                "type 8 L1", "tap 15");
            Assert.DoesNotContain("[8] Entry: \"\"", p[4]);
            Assert.Contains("Row 1: Envase: Depósito 2 - D02 | Cantidad movida: 500 | Producto: Tinto Tempranillo 2023", p[9]);
            Assert.Contains("[14] Label: 0\n[15] Label: 500", p[9]);
            Assert.Contains("ListView: 0 rows", p[10]);
            Assert.Contains("[15] Label: 0", p[10]);
            Assert.Contains("! Alert: El envase ya está en la lista.", p[12]);
        }

        [Fact]
        public void Compras_AnadeAvisaDeLaRepetidaYBorraLaGuardada()
        {
            // Purchases need at least three characters to search, hence "TIN". The purchase is
            // added with a total of 2000 (p[7]), and picking it again gives an alert (p[12]).
            // After saving, reopening the operation shows 2000 again (p[19]), and deleting the
            // line drops the total to 0 (p[20]).
            var p = Pantallas(Ana, "tap 11", "choose 5 1", "tab 2", "tap 4", "type 1 TIN", "search 1", "tap 2", "tap 13",
                "tap 4", "type 1 TIN", "search 1", "tap 2", "tap 13", "ok", "tap 17", "ok", "back", "tap 1", "tap 9", "tab 2", "tap 10");
            Assert.Contains("Row 1: Tinto Tempranillo 2023 | Viñedos del Duero S.L. | A |", p[7]);
            Assert.Contains("[7] Label: 2000", p[7]);
            Assert.Contains("! Alert: La compra ya está en la lista.", p[12]);
            Assert.Contains("! Alert: Aviso - Operación guardada.", p[14]);
            Assert.Contains("[7] Label: 2000", p[19]);
            Assert.Contains("ListView: 0 rows", p[20]);
            Assert.Contains("[7] Label: 0", p[20]);
        }

        [Fact]
        public void Ventas_BorraLaCargadaAnadeYAvisaDeLaRepetida()
        {
            // The second seed operation is opened, with "choose 2 2" first changing the list
            // filter. Its loaded sale is deleted, which brings the total to 0 (p[3]). A different
            // sale is added with a total of 600 (p[7]), and adding that same sale again gives an
            // alert (p[11]).
            var p = Pantallas(Ana, "choose 2 2", "tap 9", "tab 3", "tap 10", "tap 4", "search 1", "tap 3", "tap 13",
                "tap 4", "search 1", "tap 3", "tap 13");
            Assert.Contains("Row 1: Producto: Tinto Tempranillo 2023 | Cuenta: Distribuciones Norte S.L.", p[2]);
            Assert.Contains("ListView: 0 rows", p[3]);
            Assert.Contains("[8] Label: 0", p[3]);
            Assert.Contains("Row 1: Producto: Blanco Verdejo 2024 | Cuenta: Hostelería Sur S.A.", p[7]);
            Assert.Contains("[8] Label: 600", p[7]);
            Assert.Contains("! Alert: La venta ya está en la lista.", p[11]);
        }

        [Fact]
        public void ComprasYVentas_SinRespuestaDelServidorNoSeAnaden()
        {
            // The server is stopped between the search and picking a result, and the test checks
            // that the pick raises no error.
            var compras = Pantallas(Ana, "tap 11", "choose 5 1", "tab 2", "tap 4", "type 1 TIN", "search 1", "!detener", "tap 2", "tap 8");
            Assert.DoesNotContain("! Error", compras[6]);
            Assert.Contains("! Alert: La compra ya está en la lista.", compras[7]);

            var ventas = Pantallas(Ana, "choose 2 2", "tap 9", "tab 3", "tap 4", "search 1", "!detener", "tap 3", "tap 8");
            Assert.DoesNotContain("! Error", ventas[5]);
            Assert.Contains("! Alert: La venta ya está en la lista.", ventas[6]);
        }

        [Fact]
        public void Recursos_AnadeBorraYSeGuardaElElegido()
        {
            // No quantity is typed for the second resource, so it is added with quantity 1
            // (p[12]). "tap 8" deletes the first row, leaving only the filter (p[13]). After
            // saving and reopening, that row alone comes back, with its quantity shown as 1.0.
            var p = Pantallas(Ana, "tap 11", "tab 4", "tap 4", "type 1 bom", "search 1", "tap 2", "type 6 2", "tap 10",
                "tap 4", "type 1 filtro", "search 1", "tap 2", "tap 10", "tap 8", "tap 9", "ok", "back", "tap 1", "tap 9", "tab 4");
            Assert.Contains("Row 1: Recurso: Bomba de trasiego | Cantidad: 2 | Coste por unidad: 6", p[7]);
            Assert.Contains("Row 2: Recurso: Filtro de placas | Cantidad: 1", p[12]);
            Assert.Contains("ListView: 1 rows\n  [7] Row 1: Recurso: Filtro de placas", p[13]);
            Assert.Contains("! Alert: Aviso - Operación guardada.", p[14]);
            Assert.Contains("ListView: 1 rows\n  [7] Row 1: Recurso: Filtro de placas | Cantidad: 1", p[19]);
        }

        [Fact]
        public void Recursos_DosDelMismoTipoSeGuardan()
        {
            // Two people picked as resources, typed as "ana" and "jorge", are both kept through a
            // save and a reload.
            var p = Pantallas(Ana, "tap 11", "tab 4", "tap 4", "type 1 ana", "search 1", "tap 2", "tap 10",
                "tap 4", "type 1 jorge", "search 1", "tap 2", "tap 10", "tap 11", "ok", "back", "tap 1", "tap 9", "tab 4");
            Assert.Contains("! Alert: Aviso - Operación guardada.", p[12]);
            Assert.Contains("Row 1: Recurso: Ana Pérez | Cantidad: 1.0", p[17]);
            Assert.Contains("Row 2: Recurso: Jorge Martín | Cantidad: 1.0", p[17]);
        }

        [Fact]
        public void RecursosYMateriasPrimas_AvisanDelRepetidoAlAnadirlo()
        {
            // The same resource picked twice, and the same raw material picked twice after a
            // warehouse is chosen, each leave one row and raise an alert when the repeat is added
            // (p[11], p[24]).
            var p = Pantallas(Ana, "tap 11", "tab 4", "tap 4", "type 1 bom", "search 1", "tap 2", "tap 10", "tap 4", "type 1 bom", "search 1", "tap 2", "tap 10",
                "ok", "tab 5", "choose 3 1", "tap 6", "type 1 VTG", "search 1", "tap 2", "tap 12", "tap 6", "type 1 VTG", "search 1", "tap 2", "tap 12");
            Assert.Contains("! Alert: El envase ya está en la lista.", p[11]);
            Assert.Contains("ListView: 1 rows", p[11]);
            Assert.Contains("! Alert: El recurso ya está en la lista.", p[24]);
            Assert.Contains("ListView: 1 rows", p[24]);
        }

        [Fact]
        public void RecursosYMateriasPrimas_SinRespuestaDelServidorNoSeAnaden()
        {
            var recursos = Pantallas(Ana, "tap 11", "tab 4", "tap 4", "type 1 bom", "search 1", "!detener", "tap 2", "tap 7");
            Assert.Contains("! Alert: El envase ya está en la lista.", recursos[6]);

            var materiasPrimas = Pantallas(Ana, "tap 11", "tab 5", "choose 3 1", "tap 6", "search 1", "!detener", "tap 5", "tap 9");
            Assert.Contains("! Alert: El recurso ya está en la lista.", materiasPrimas[6]);

            // Stopping the server before opening a new operation, whose form loads the warehouses,
            // still shows no error.
            var almacenes = Pantallas(Ana, "!detener", "tap 11");
            Assert.DoesNotContain("! Error", almacenes[0]);
        }

        [Fact]
        public void MateriasPrimas_PideAlmacenAnadeYBorra()
        {
            // Adding a raw material before a warehouse is chosen gives an alert (p[6]). Once
            // warehouse 1 is chosen, the line is added with that warehouse's code (p[9]), and "tap
            // 10" deletes it (p[10]).
            var p = Pantallas(Ana, "tap 11", "tab 5", "tap 6", "search 1", "tap 5", "type 8 0.5", "tap 12", "ok", "choose 3 1", "tap 12", "tap 10");
            Assert.Contains("! Alert: Debe seleccionar un almacén.", p[6]);
            Assert.Contains("Row 1: Metabisulfito potásico | Almacén: ALM-BOD | Cantidad: 0.5", p[9]);
            Assert.Contains("ListView: 0 rows", p[10]);
        }

        [Fact]
        public void Guardar_ValidaSegunElEstadoYMiraLasOperacionesPosteriores()
        {
            // A user without a person cannot log in, so the responsible picker is cleared (option 0).
            var sinResponsable = Pantallas(Ana, "tap 11", "choose 3 0", "tab 2", "tap 4", "search 1", "tap 2", "type 6 100", "tap 16",
                "tab 3", "tap 4", "search 1", "tap 2", "type 6 100", "tap 19", "tab 1", "tap 9", "ok");
            // Each "ok" dismisses one message and brings up the next: first the missing
            // responsible person (p[15]), then the same container used on both sides (p[16]).
            Assert.Contains("! Alert: Aviso - Debe especificar el responsable.", sinResponsable[15]);
            Assert.Contains("! Alert: Aviso - Hay envases repetidos.", sinResponsable[16]);

            // Option 5 of the state picker needs origin and destination containers, and saving
            // without them shows one message after the other. After going back, "tap 10" opens a
            // list row, and saving that row is refused because later operations exist.
            var ejecutada = Pantallas(Ana, "tap 11", "choose 7 5", "tap 9", "ok", "ok", "back", "tap 10", "tap 9");
            Assert.Contains("! Alert: Aviso - Debe especificar los envases de origen.", ejecutada[2]);
            Assert.Contains("! Alert: Aviso - Debe especificar los envases de destino.", ejecutada[3]);
            Assert.Contains("! Alert: Aviso - La operación tiene operaciones posteriores y no se puede guardar.", ejecutada[7]);
        }

        [Fact]
        public void Guardar_LaHoraDeEjecucionSeMantieneFueraDeUTC()
        {
            // Two saves, each followed by a reload through the list filter, keep the execution
            // time at 11:00 under Madrid's offset. A time shifted on each save would drift by the
            // offset every time.
            var p = Pantallas("Europe/Madrid", Ana, "choose 2 2", "tap 9", "tap 8", "tap 22", "ok", "tap 9", "tap 8", "tap 22", "ok",
                "choose 2 1", "choose 2 2", "tap 9", "tap 8");
            Assert.Contains("[14] TimePicker: 11:00", p[2]);
            Assert.Contains("Row 1: 11:00 | Venta a granel", p[10]);
            Assert.Contains("[14] TimePicker: 11:00", p[12]);
        }

        [Fact]
        public void Guardar_LaFechaDePlanificacionSeMantieneFueraDeUTC()
        {
            // The seed planning time is 07:00 UTC on 10 December, which shows as 08:00 in Madrid
            // (UTC+1). After the date is changed to 11/12/2026 and saved, the list keeps 08:00.
            var p = Pantallas("Europe/Madrid", Ana, "tap 9", "tap 8", "date 10 11/12/2026", "tap 22", "ok", "back", "tap 1");
            Assert.Contains("[11] TimePicker: 08:00", p[1]);
            Assert.Contains("Row 1: 11/12/2026 | 08:00 | Trasiego", p[6]);
        }
    }
}
