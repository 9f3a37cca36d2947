/*
 * Tests the operation model directly on entity objects, without the running app: which validation
 * messages each state and each origin/destination type produces, the rules on repeated lines, the
 * analytics calculators, lot parsing, group and lot processing, and the clearing of orphan
 * analytics ids. Completa builds an operation that passes validation, and each test adds or
 * removes one thing from it. Expected messages come from R, which reads the app's resource texts,
 * so the comparisons hold whatever those texts say. ValidateEntity returns messages in a fixed
 * order, and Assert.Equal compares the sequences in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.ERP;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Model.Operaciones.EntidadQuatera.CalculosAnaliticas;
using Newtonsoft.Json;
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// Job 23: the operation model's rules (state validators, analytics calculators, lots).
    /// </summary>
    public class OperacionTests
    {
        /// <summary>
        /// Text of an AppResource property (the class is internal to BravoVia).
        /// </summary>
        static string R(string clave) => (string)typeof(OperacionEntity).Assembly.GetType("BravoVia.Resources.AppResource")
            .GetProperty(clave, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// The "Deposito" name and the "D" + id code are the text that EnvaseSinAlmacen expects in
        /// its message. The warehouse defaults to 1, which counts as having a warehouse.
        /// </summary>
        static OperacionEnvaseEntity Envase(int id, bool destino, int almacen = 1) => new OperacionEnvaseEntity
        {
            IdEnvase = id, EsDestino = destino, IdAlmacenEnvase = almacen,
            EnvaseEntity = new EnvasesEntity { Nombre = "Deposito", Codigo = "D" + id }, LoteEntity = new LoteEntity()
        };

        /// <summary>
        /// An operation with every field and line that any state or type asks for.
        /// </summary>
        static OperacionEntity Completa(int estado, TipoProcesoOrigen? origen = TipoProcesoOrigen.Envase, TipoProcesoDestino? destino = TipoProcesoDestino.Envase)
        {
            // One origin container (1) and one destination container (2), plus one line of each
            // other kind, so every type combination tested finds the lines it asks for.
            var op = new OperacionEntity
            {
                IdResponsable = 1, IdTipoOperacion = 17, FechaUTC = DateTime.UtcNow, FechaPlanificacionUTC = DateTime.UtcNow,
                TipoOperacion = new TipoOperacionEntity { Origen = origen, Destino = destino },
                OperacionesEnvases = new ObservableCollection<OperacionEnvaseEntity> { Envase(1, false), Envase(2, true) },
                OperacionesProductosTerminados = new ObservableCollection<OperacionProductoTerminadoEntity> { new OperacionProductoTerminadoEntity { Unidades = 1, IdProductoServicio = 1, IdAlmacen = 1 } },
                OperacionesCompras = new ObservableCollection<OperacionCompraEntity> { new OperacionCompraEntity() },
                OperacionesVentas = new ObservableCollection<OperacionVentaEntity> { new OperacionVentaEntity() },
            };
            // Setting IdEstadoOperacion selects that state's validator. A state with none, such as
            // 5, throws KeyNotFoundException (see EstadoSinValidador).
            op.IdEstadoOperacion = estado;
            return op;
        }

        [Theory]
        [InlineData(1, TipoProcesoOrigen.Envase, TipoProcesoDestino.Envase)]
        [InlineData(99, TipoProcesoOrigen.Envase, TipoProcesoDestino.Envase)]
        [InlineData(99, TipoProcesoOrigen.Compra, TipoProcesoDestino.Almacen)]
        [InlineData(99, TipoProcesoOrigen.Ticket, TipoProcesoDestino.Venta)]
        public void OperacionCompleta_NoDaMensajes(int estado, TipoProcesoOrigen origen, TipoProcesoDestino destino)
        {
            // Planned state 1 and executed state 99 both pass once every field and line is
            // present, for container, purchase and ticket types.
            Assert.Empty(Completa(estado, origen, destino).ValidateEntity());
        }

        [Theory]
        [InlineData(0, "EstadoOperacionAgricola_DebeEspecificarEstadoOperacion")]
        [InlineData(1, "Operaciones_DebeEspecificarResponsable", "Operaciones_DebeEspecificarElTipoDeOperacion", "Operaciones_DebeEspecificarFechaPlanificacion")]
        [InlineData(2, "Operaciones_DebeEspecificarResponsable", "Operaciones_DebeEspecificarElTipoDeOperacion", "Operaciones_DebeEspecificarFechaPlanificacion")]
        [InlineData(4, "Operaciones_DebeEspecificarResponsable", "Operaciones_DebeEspecificarElTipoDeOperacion", "Operaciones_DebeEspecificarFechaPlanificacion")]
        [InlineData(3, "Operaciones_DebeEspecificarResponsable", "Operaciones_DebeEspecificarElTipoDeOperacion")]
        [InlineData(99, "Operaciones_DebeEspecificarResponsable", "Operaciones_DebeEspecificarElTipoDeOperacion", "Operaciones_DebeEspecificarFecha", "Operaciones_TipoOperacionSinOrigenDestino")]
        public void OperacionVacia_PideLoQueExigeSuEstado(int estado, params string[] claves)
        {
            // With no fields set, the messages depend only on the state. 0 asks only for the
            // state. 1, 2 and 4 ask for the responsible person, the type and the planning date. 3
            // asks for the responsible person and the type. 99 asks for the execution date and,
            // because TipoOperacion is null, reports a type with no origin or destination.
            var op = new OperacionEntity { IdEstadoOperacion = estado };

            Assert.Equal(claves.Select(R), op.ValidateEntity());
        }

        [Fact]
        public void EstadoSinValidador_NoSeAdmite()
        {
            // The exception is thrown inside the object initializer, so no operation object is
            // ever created for state 5.
            Assert.Throws<KeyNotFoundException>(() => new OperacionEntity { IdEstadoOperacion = 5 });
        }

        [Fact]
        public void FechaPlanificacionMinValue_CuentaComoSinFecha()
        {
            var op = Completa(1);
            // DateTime.MinValue is treated as no planning date, so the otherwise complete
            // operation yields just that one message.
            op.FechaPlanificacionUTC = DateTime.MinValue;

            Assert.Equal(new[] { R("Operaciones_DebeEspecificarFechaPlanificacion") }, op.ValidateEntity());
        }

        [Theory]
        [InlineData(TipoProcesoOrigen.Envase, TipoProcesoDestino.Envase, "Operaciones_DebeEspecificarEnvasesOrigen", "Operaciones_DebeEspecificarEnvasesDestino")]
        [InlineData(TipoProcesoOrigen.Compra, TipoProcesoDestino.Almacen, "Operaciones_DebeEspecificarProductosTerminados", "Operaciones_DebeEspecificarCompras")]
        [InlineData(TipoProcesoOrigen.Ticket, TipoProcesoDestino.Venta, "Operaciones_DebeEspecificarVentas")]
        [InlineData(TipoProcesoOrigen.Envase, null, "Operaciones_TipoOperacionSinOrigenDestino")]
        [InlineData(null, TipoProcesoDestino.Envase, "Operaciones_TipoOperacionSinOrigenDestino")]
        public void Ejecutada_SinLineas_PideLasQueExigeSuTipo(TipoProcesoOrigen? origen, TipoProcesoDestino? destino, params string[] claves)
        {
            // The lines are cleared after Completa so that only the type decides what is missing.
            // Container to container asks for origin and destination containers. Purchase to
            // warehouse asks for finished products and purchases. Ticket to sale asks only for
            // sales. A null side gives only the type message.
            var op = Completa(99, origen, destino);
            op.OperacionesEnvases.Clear();
            op.OperacionesProductosTerminados.Clear();
            op.OperacionesCompras.Clear();
            op.OperacionesVentas.Clear();

            Assert.Equal(claves.Select(R), op.ValidateEntity());
        }

        [Theory]
        [InlineData(TipoProcesoOrigen.Envase, true)]
        [InlineData(TipoProcesoOrigen.SinEnvaseOrigen, false)]
        [InlineData(TipoProcesoOrigen.Recuento, false)]
        [InlineData(TipoProcesoOrigen.Regularizacion, false)]
        public void EnvasesRepetidos_SoloSeAdmitenEnTiposSinOrigen(TipoProcesoOrigen origen, bool error)
        {
            var op = Completa(3, origen);
            // Container 1 is already the origin, so adding it as a destination repeats it. Only
            // the Envase origin rejects that; SinEnvaseOrigen, Recuento and Regularizacion accept
            // it.
            op.OperacionesEnvases.Add(Envase(1, true));

            Assert.Equal(error ? new[] { R("Operaciones_ErrorEnvasesRepetidos") } : new string[0], op.ValidateEntity());
        }

        [Fact]
        public void EnvaseSinAlmacen_SeNombraEnElMensaje()
        {
            var op = Completa(3);
            // A warehouse id of 0 counts as no warehouse. The message is the resource text
            // followed by "Nombre - Codigo", which here is "Deposito - D7".
            op.OperacionesEnvases.Add(Envase(7, true, almacen: 0));

            Assert.Equal(new[] { $"{R("OperacionesAlmacen")} Deposito - D7" }, op.ValidateEntity());
        }

        [Fact]
        public void LineasDeMateriasPrimasProductosYRecursos_SeValidan()
        {
            // Completa's own finished-product line is complete, so only the empty lines added here
            // complain.
            var op = Completa(3);
            op.OperacionesMateriasPrimas.Add(new OperacionMateriaPrimaEntity());
            op.OperacionesProductosTerminados.Add(new OperacionProductoTerminadoEntity());
            op.OperacionesRecursos.Add(new OperacionRecursoEntity());

            // An empty raw-material line and an empty finished-product line give the same three
            // messages each. The empty resource line adds two, and the order is raw materials,
            // products, resources.
            var vacia = new[] { "Escandallos_DebeEspecificarUnidades", "Escandallos_DebeEspecificarProducto", "Almacen_DebeEspecificarAlmacen" };
            Assert.Equal(vacia.Concat(vacia).Concat(new[] { "Recurso_DebEspecificarRecurso", "Recursos_DebeEspecificarUnidades" }).Select(R), op.ValidateEntity());
        }

        [Theory]
        [InlineData(1, 1, "OperacionesTrazabilidad_ErrorMateriaPrimaRepetida")]
        [InlineData(2, 1)]   // same product, other warehouse
        public void MateriaPrimaRepetida_EsMismoAlmacenYProducto(int almacenSegunda, int productoSegunda, params string[] claves)
        {
            // Both lines share product 1 and warehouse 1 in the first case, so they count as
            // repeated. Moving the second line to warehouse 2 makes it distinct, because the rule
            // needs the same warehouse and the same product.
            var op = Completa(3);
            op.OperacionesMateriasPrimas.Add(new OperacionMateriaPrimaEntity { Unidades = 1, IdAlmacen = 1, IdProductoServicio = 1 });
            op.OperacionesMateriasPrimas.Add(new OperacionMateriaPrimaEntity { Unidades = 1, IdAlmacen = almacenSegunda, IdProductoServicio = productoSegunda });

            Assert.Equal(claves.Select(R), op.ValidateEntity());
        }

        [Theory]
        [InlineData(5, "Operaciones_ErrorRecursosRepetidos")]
        [InlineData(6)]
        public void RecursoRepetido_EsMismoIdRecurso(int idSegundo, params string[] claves)
        {
            // A repeat is decided by IdRecurso alone: 5 and 5 are rejected, while 5 and 6 pass
            // with no message.
            var op = Completa(3);
            op.OperacionesRecursos.Add(new OperacionRecursoEntity { IdRecurso = 5, Unidades = 1 });
            op.OperacionesRecursos.Add(new OperacionRecursoEntity { IdRecurso = idSegundo, Unidades = 1 });

            Assert.Equal(claves.Select(R), op.ValidateEntity());
        }

        [Theory]
        [InlineData(TipoCalculoAnaliticaAPartirOrigen.Sum, 10, 20, 30.0, true)]
        [InlineData(TipoCalculoAnaliticaAPartirOrigen.Avg, 10, 20, 17.5, true)]   // weighted by volume: (100*10 + 300*20) / 400
        [InlineData(TipoCalculoAnaliticaAPartirOrigen.Max, 10, 20, 20.0, true)]
        [InlineData(TipoCalculoAnaliticaAPartirOrigen.Max, 30, 20, 30.0, true)]
        [InlineData(TipoCalculoAnaliticaAPartirOrigen.Min, 10, 20, 10.0, true)]
        [InlineData(TipoCalculoAnaliticaAPartirOrigen.Min, 30, 20, 20.0, true)]
        [InlineData(null, 10, 20, null, false)]                                  // unspecified: not calculated
        public void GestorCalculosAnaliticas_AplicaElCalculoDelTipo(TipoCalculoAnaliticaAPartirOrigen? calculo, double origen, double destino, double? esperado, bool calculado)
        {
            // The origin has volume 100, and the destination has volume 300 with the value given.
            // For example, Sum with 10 and 20 gives 30, and Max with 30 and 20 keeps the origin's
            // 30.
            var valorDestino = new AnaliticaValorEntity { ValorNumerico = (decimal)destino };
            var resultado = GestorCalculosAnaliticas.Calcular(new TipoOperacionTipoAnaliticaEntity { CalculoAPartirOrigen = calculo },
                new OperacionEnvaseEntity { VolumenEnvase = 100 }, new AnaliticaValorEntity { ValorNumerico = (decimal)origen },
                new OperacionEnvaseEntity { VolumenEnvase = 300, EsDestino = true }, valorDestino);

            // The result is written into the destination's value, never the origin's.
            Assert.Same(valorDestino, resultado);
            // Calculado is true only when the type names a calculation. With a null calculation
            // the value is left as it is, so the test does not check it.
            Assert.Equal(calculado, resultado.Calculado);
            if (esperado.HasValue) Assert.Equal((decimal)esperado.Value, resultado.ValorNumerico);
        }

        [Fact]
        public void CalcularAnaliticas_CopiaLasDelOrigenEnLugarDeLasNoCalculadas()
        {
            // Types: 1 only in origin, 2 in both (not calculated), 3 in both (calculated), 4 only in destination.
            var tipos = new[] { 1, 2, 3, 4 }.Select(t => new TipoOperacionTipoAnaliticaEntity { IdTipoAnalitica = t });
            // This source value has Calculado set to true so that the test can show the copy comes
            // out with it false.
            var delOrigen = new AnaliticaValorEntity { IdTipoAnalitica = 1, ValorNumerico = 12.5m, ValorGenerico = "g", NombreUnidad = "%", Calculado = true };
            var origen = Envase(1, false);
            origen.AnaliticaValores = new ObservableCollection<AnaliticaValorEntity> { delOrigen, new AnaliticaValorEntity { IdTipoAnalitica = 2 }, new AnaliticaValorEntity { IdTipoAnalitica = 3 } };
            var calculada = new AnaliticaValorEntity { IdTipoAnalitica = 3, Calculado = true };
            var soloDestino = new AnaliticaValorEntity { IdTipoAnalitica = 4 };
            var destino = Envase(2, true);
            destino.AnaliticaValores = new ObservableCollection<AnaliticaValorEntity> { new AnaliticaValorEntity { IdTipoAnalitica = 2 }, calculada, soloDestino };

            // The second call must leave the same result as the first, which shows that earlier
            // copies are not duplicated.
            destino.CalcularAnaliticas(tipos, origen);
            destino.CalcularAnaliticas(tipos, origen);   // a second call leaves the same values

            // After the call, the calculated type-3 value and the destination-only type-4 value
            // stay first, in their places. The type-2 value, which was not calculated, is removed.
            // Copies of the origin's types 1 and 2 are then appended, so the copy of type 1 sits
            // at index 2.
            var copia = destino.AnaliticaValores[2];
            Assert.Equal(new[] { calculada, soloDestino }, destino.AnaliticaValores.Take(2));
            Assert.Equal(new[] { 1, 2 }, destino.AnaliticaValores.Skip(2).Select(a => a.IdTipoAnalitica));
            // The copy is a new object with the origin's number, generic value and unit, but
            // Calculado is false.
            Assert.NotSame(delOrigen, copia);
            Assert.Equal((1, 12.5m, "g", "%", false), (copia.IdTipoAnalitica, copia.ValorNumerico, copia.ValorGenerico, copia.NombreUnidad, copia.Calculado));
            // Calling CalcularAnaliticas on a line with EsDestino false throws a plain Exception
            // whose message is the resource text.
            Assert.Equal(R("Operaciones_ErrorNoDestinoCalculoAnalitica"), Assert.Throws<Exception>(() => origen.CalcularAnaliticas(tipos, destino)).Message);
        }

        [Theory]
        [InlineData("L2024-000123", 123)]
        [InlineData("L2024-00012X", 0)]
        [InlineData("12345", 0)]
        public void LoteToInt_TomaLosUltimosSeisDigitos(string lote, int esperado)
        {
            // Only the last six characters are read. "000123" gives 123. A non-digit among them,
            // as in "00012X", gives 0, and a text shorter than six characters, as in "12345", also
            // gives 0.
            Assert.Equal(esperado, LoteEntity.LoteToInt(lote));
        }

        [Theory]
        [InlineData(" ", true)]
        [InlineData("L1", false)]
        public void Lote_EsObligatorio(string lote, bool error)
        {
            // A lot of only whitespace counts as empty. The message joins the field name and the
            // word for required with a single space.
            Assert.Equal(error ? new[] { $"{R("NLote")} {R("Obligatorio")}" } : new string[0], new LoteEntity { Lote = lote }.ValidateEntity());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ProcesarGrupo_SinLote_AsignaElGrupoBorraLosLotesDeSuLadoYGeneraLote(bool esOrigen)
        {
            var op = Completa(3);
            // An IdAGLote of 0 means the group carries no lot of its own.
            var grupo = new OperacionGrupoEnvaseEntity { Id = 8, IdAGLote = 0 };

            if (esOrigen) op.ProcesarGrupoEnvasesOrigenEntity(true, grupo, "L2024-000042");
            else op.ProcesarGrupoEnvasesDestinoEntity(true, grupo, "L2024-000042");

            Assert.Same(grupo, esOrigen ? op.OperacionGrupoEnvaseOrigenEntity : op.OperacionGrupoEnvaseDestinoEntity);
            Assert.Equal(8, esOrigen ? op.IdOperacionGrupoEnvaseOrigenEntity : op.IdOperacionGrupoEnvaseDestinoEntity);
            // Completa has exactly one container on each side. Processing one side sets the lots
            // of that side's containers to null and leaves the other side's lot alone.
            Assert.Null((esOrigen ? op.EnvasesOrigen : op.EnvasesDestino).Single().LoteEntity);
            Assert.NotNull((esOrigen ? op.EnvasesDestino : op.EnvasesOrigen).Single().LoteEntity);
            // The new lot's Numeracion comes from LoteToInt on its text: "L2024-000042" ends in
            // "000042", which gives 42.
            Assert.Equal(("L2024-000042", (int?)42), (grupo.LoteEntity.Lote, grupo.LoteEntity.Numeracion));
        }

        [Theory]
        [InlineData(true, 7)]    // origin: the lot takes its id from IdAGLote
        [InlineData(false, 3)]   // destination: the lot keeps its id
        public void ProcesarGrupo_ConLote_CambiaSuTexto(bool esOrigen, int idEsperado)
        {
            var op = Completa(3);
            var lote = new LoteEntity { Id = 3, Lote = "viejo" };
            var grupo = new OperacionGrupoEnvaseEntity { IdAGLote = 7, LoteEntity = lote };

            if (esOrigen) op.ProcesarGrupoEnvasesOrigenEntity(true, grupo, "nuevo");
            else op.ProcesarGrupoEnvasesDestinoEntity(true, grupo, "nuevo");

            // A lot that already exists is changed in place rather than replaced, and its text
            // becomes the new one.
            Assert.Same(lote, grupo.LoteEntity);
            Assert.Equal((idEsperado, "nuevo"), (lote.Id, lote.Lote));
        }

        [Fact]
        public void ProcesarGrupoOrigen_ConIdDeLoteSinSuEntidad_LeDaUnLoteConEseId()
        {
            var grupo = new OperacionGrupoEnvaseEntity { IdAGLote = 7 };

            Completa(3).ProcesarGrupoEnvasesOrigenEntity(true, grupo, "nuevo");

            // A group with a lot id but no lot object gets a new LoteEntity with that id and the
            // new text.
            Assert.Equal((7, "nuevo"), (grupo.LoteEntity.Id, grupo.LoteEntity.Lote));
        }

        [Fact]
        public void ProcesarGrupo_SinGrupo_LoQuita()
        {
            var op = Completa(3);
            op.ProcesarGrupoEnvasesOrigenEntity(true, new OperacionGrupoEnvaseEntity { Id = 1, IdAGLote = 0 }, "L");
            op.ProcesarGrupoEnvasesDestinoEntity(true, new OperacionGrupoEnvaseEntity { Id = 2 }, "L");

            // Passing false with a null group clears both the group object and its id on that
            // side. new object[4] stands for four nulls.
            op.ProcesarGrupoEnvasesOrigenEntity(false, null, null);
            op.ProcesarGrupoEnvasesDestinoEntity(false, null, null);

            Assert.Equal(new object[4], new object[] { op.OperacionGrupoEnvaseOrigenEntity, op.IdOperacionGrupoEnvaseOrigenEntity, op.OperacionGrupoEnvaseDestinoEntity, op.IdOperacionGrupoEnvaseDestinoEntity });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BorrarIdsAnaliticasHuerfanas_LimpiaEnvasesYGrupoDestino(bool conGrupoDestino)
        {
            var op = Completa(3);
            // The three values carry orphan ids 1, 2 and 3: the first goes on the origin
            // container, the second on the destination container and the third on the destination
            // group.
            var valores = Enumerable.Range(1, 3).Select(i => new AnaliticaValorEntity { IdAGAnaliticaHuerfana = i }).ToList();
            op.OperacionesEnvases[0].AnaliticaValores.Add(valores[0]);
            op.OperacionesEnvases[1].AnaliticaValores.Add(valores[1]);
            if (conGrupoDestino) op.OperacionGrupoEnvaseDestinoEntity = new OperacionGrupoEnvaseEntity { AnaliticaValores = { valores[2] } };

            op.BorrarIdsAnaliticasHuerfanas();

            // The group's value is cleared only when it is attached to the operation. Without a
            // destination group, value 3 is never reached and keeps its id.
            Assert.Equal(new int?[] { null, null, conGrupoDestino ? (int?)null : 3 }, valores.Select(v => v.IdAGAnaliticaHuerfana));
        }

        [Fact]
        public void Persona_GuardaLaFirmaYLaFotoQueTraeElServidor()
        {
            // The server's Firma and Imagen strings must come out of deserializing and serializing
            // again unchanged and in the same order.
            const string json = "{\"Firma\":\"AQID\",\"Imagen\":\"BAUG\"}";
            var persona = JsonConvert.DeserializeObject<PersonaEntity>(json);

            Assert.Equal(json, JsonConvert.SerializeObject(new { persona.Firma, persona.Imagen }));
        }
    }
}
