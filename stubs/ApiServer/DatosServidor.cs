// Stand-in for the app's API server: the in-memory state (loaded from seed.json) and the work behind each route:
// sessions and tokens, devices, searches, operations, container state, card, movements and lots.
using System.Globalization;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace BravoVia.ApiServer
{
    /// <summary>
    /// Sesión abierta por un login: el token, la suscripción, el usuario y la aplicación.
    /// </summary>
    public record Sesion(string Token, JObject Suscripcion, JObject Usuario, string? Aplicacion, DateTime Inicio);

    /// <summary>
    /// Estado del servidor en memoria. Cada método público es el trabajo de una ruta; el llamador bloquea la instancia.
    /// </summary>
    public class DatosServidor
    {
        public const int ESTADO_ELIMINADA = 3;
        public const int ESTADO_EJECUTADA = 99;

        /// <summary>
        /// Estados de operación que admite el cliente (GlobalValues); 0 en las búsquedas significa todos.
        /// </summary>
        static readonly Dictionary<int, string> Estados = new Dictionary<int, string>
        {
            { 1, "Planificada" }, { 2, "Bloqueada" }, { ESTADO_ELIMINADA, "Eliminada" }, { 4, "En proceso" }, { ESTADO_EJECUTADA, "Ejecutada" }
        };

        static readonly string[] FilasOperacion =
        {
            "OperacionesEnvases", "OperacionesMateriasPrimas", "OperacionesProductosTerminados", "OperacionesRecursos", "OperacionesCompras", "OperacionesVentas"
        };

        readonly JObject semilla;
        readonly List<CultureInfo> culturas;
        readonly Dictionary<string, Sesion> sesiones = new Dictionary<string, Sesion>();
        readonly List<JObject> suscripciones, personas, almacenes, tiposAnaliticas, productosServicio, productosAgricolas, areas,
            localizaciones = new List<JObject>(), secciones = new List<JObject>(), envases, recursos, tiposOperaciones, escandallos,
            compras, ventas, operaciones = new List<JObject>(), lotes = new List<JObject>(), dispositivos = new List<JObject>();
        int ultimaOperacion, ultimaFila, ultimoLote, ultimoDispositivo;

        /// <summary>
        /// Carga la semilla, completa los nombres que dependen de otros registros y guarda las operaciones de la semilla
        /// por el mismo camino que las que llegan por POST.
        /// </summary>
        public DatosServidor(string textoSemilla)
        {
            semilla = (JObject)Json.Leer(textoSemilla);
            List<JObject> Lista(string nombre) => semilla.Objetos(nombre).ToList();
            suscripciones = Lista("Suscripciones");
            personas = Lista("Personas");
            almacenes = Lista("Almacenes");
            tiposAnaliticas = Lista("TiposAnaliticas");
            productosServicio = Lista("ProductosServicio");
            productosAgricolas = Lista("ProductosAgricolas");
            areas = Lista("Areas");
            envases = Lista("Envases");
            recursos = Lista("Recursos");
            tiposOperaciones = Lista("TiposOperaciones");
            escandallos = Lista("Escandallos");
            compras = Lista("Compras");
            ventas = Lista("Ventas");

            // Culturas con que se prueban las fechas de las consultas: la del proceso, es-ES e invariante.
            culturas = new[] { CultureInfo.CurrentCulture,
                CultureInfo.GetCultureInfo("es-ES"), CultureInfo.InvariantCulture, CultureInfo.GetCultureInfo("en-US") }.Distinct().ToList();

            foreach (var almacen in almacenes) almacen["DisplayValue"] = almacen.S("Codigo");
            foreach (var area in areas)
            {
                foreach (var localizacion in area.Objetos("Localizaciones"))
                {
                    localizacion["IdArea"] = area.Id();
                    localizacion.Rellenar("IdAlmacen", area.I("IdAlmacen"));
                    localizacion["NombreAlmacen"] = Buscar(almacenes, localizacion.I("IdAlmacen")).S("Descripcion");
                    localizaciones.Add(localizacion);
                    foreach (var seccion in localizacion.Objetos("Secciones"))
                    {
                        seccion["IdLocalizacion"] = localizacion.Id();
                        seccion["NombreAreaLocalizacionSeccion"] = $"{area.S("Nombre")} / {localizacion.S("Nombre")} / {seccion.S("Nombre")}";
                        secciones.Add(seccion);
                    }
                }
            }
            foreach (var recurso in recursos) recurso["PersonaNombre"] = Buscar(personas, recurso.I("IdPersona")).S("Nombre");
            foreach (var tipo in tiposOperaciones)
            {
                tipo["NombreTipoEscandallo"] = Buscar(semilla.Objetos("TiposEscandallos").ToList(), tipo.I("IdTipoEscandallo")).S("Nombre");
                foreach (var analitica in tipo.Objetos("TiposAnaliticas"))
                {
                    var tipoAnalitica = Buscar(tiposAnaliticas, analitica.I("IdTipoAnalitica"));
                    analitica["NombreTipoAnalitica"] = tipoAnalitica.S("Nombre");
                    analitica["UndMedidaTipoAnalitica"] = tipoAnalitica.S("UndMedidaNombre");
                    analitica["IdTipoProceso"] = tipo.Id();
                }
            }
            foreach (var escandallo in escandallos)
            {
                escandallo["TipoEscandalloNombre"] = Buscar(semilla.Objetos("TiposEscandallos").ToList(), escandallo.I("IdTipoEscandallo")).S("Nombre");
                foreach (var materia in escandallo.Objetos("MateriasPrimas"))
                {
                    materia["IdEscandallo"] = escandallo.Id();
                    materia["NombreProducto"] = Buscar(productosServicio, materia.I("IdProducto")).S("Nombre");
                }
                foreach (var recurso in escandallo.Objetos("Recursos"))
                {
                    recurso["IdEscandallo"] = escandallo.Id();
                    recurso["Recurso"] = Buscar(recursos, recurso.I("IdRecurso"))?.Copia();
                }
                foreach (var terminado in escandallo.Objetos("ProductosTerminados"))
                {
                    terminado["IdEscandallo"] = escandallo.Id();
                    terminado["NombreProducto"] = Buscar(productosAgricolas, terminado.I("IdProducto")).S("Nombre");
                }
            }
            foreach (var compra in compras)
            {
                var producto = productosAgricolas.FirstOrDefault(p => p.S("Codigo") == compra.S("Código Producto"));
                compra["Producto"] = producto.S("Nombre");
                compra["IdProductoAgricola"] = producto.Id();
                compra["TotalImporte"] = (compra.D("Unidades") ?? 0) * (compra.D("Precio Unitario") ?? 0);
            }
            foreach (var venta in ventas)
            {
                var producto = productosAgricolas.FirstOrDefault(p => p.S("Codigo") == venta.S("Código Producto"));
                venta["Producto"] = producto.S("Nombre");
                venta["IdProductoAgricola"] = producto.Id();
                venta["Precio Total"] = (venta.D("Unidades") ?? 0) * (venta.D("Precio Unitario") ?? 0);
            }
            foreach (var envase in envases.Where(e => e.I("IdLote") != null && e.S("Lote") != null && Buscar(lotes, e.I("IdLote")) == null))
            {
                lotes.Add(new JObject
                {
                    ["Id"] = envase.I("IdLote"), ["Lote"] = envase.S("Lote"), ["IdEnvase"] = envase.Id(),
                    ["Numeracion"] = LoteANumero(envase.S("Lote")), ["FechaGeneracion"] = envase.V("FechaInicializacion"),
                    ["IdProductoServicio2N"] = Buscar(productosAgricolas, envase.I("IdProductoAgricola")).I("IdProductoServicio") ?? 0
                });
            }
            ultimoLote = lotes.Select(l => l.Id()).DefaultIfEmpty(0).Max();
            foreach (var operacion in semilla.Objetos("Operaciones")) GuardarOperacion(operacion.Copia());
        }

        static JObject? Buscar(List<JObject> lista, int? id)
        {
            return id == null ? null : lista.FirstOrDefault(o => o.Id() == id);
        }

        static JObject Existente(List<JObject> lista, int? id, string que)
        {
            return Buscar(lista, id) ?? throw new FalloPeticion(404, $"{que} {id} no existe");
        }

        static IEnumerable<JObject> Limitar(IEnumerable<JObject> lista, int? numItems)
        {
            return numItems > 0 ? lista.Take(numItems.Value) : lista;
        }

        /// <summary>
        /// Cursor de página (ultimoIdPagina): devuelve lo que sigue al registro con ese Id; vacío o desconocido, todo.
        /// </summary>
        static IEnumerable<JObject> DespuesDe(IEnumerable<JObject> lista, string? ultimoId)
        {
            var todos = lista.ToList();
            var posicion = int.TryParse(ultimoId, out var id) ? todos.FindIndex(o => o.Id() == id) : -1;
            return todos.Skip(posicion + 1);
        }

        /// <summary>
        /// Como LoteEntity.LoteToInt del cliente: los 6 últimos dígitos del lote, o 0.
        /// </summary>
        static int LoteANumero(string? lote)
        {
            return lote != null && lote.Length - 6 > 0 && int.TryParse(lote.Substring(lote.Length - 6), out var n) ? n : 0;
        }

        /// <summary>
        /// Fecha con que se lista y filtra una operación (la planificada, si no la de ejecución), como la muestra el cliente.
        /// </summary>
        static DateTime? FechaLista(JObject operacion)
        {
            return operacion.F("FechaPlanificacionUTC") ?? operacion.F("FechaUTC");
        }

        /// <summary>
        /// Fecha en que la operación movió los envases (la de ejecución, si no la planificada).
        /// </summary>
        static DateTime? FechaMovimiento(JObject operacion)
        {
            return operacion.F("FechaUTC") ?? operacion.F("FechaPlanificacionUTC");
        }

        /// <summary>
        /// Fechas de una consulta, formateadas por el cliente con DateTime.ToString() en la cultura del dispositivo. Se
        /// toma la primera cultura en que se leen todas (así una fecha inequívoca decide las demás), en UTC.
        /// </summary>
        public DateTime?[] LeerFechas(params string?[] textos)
        {
            bool Leer(string? texto, CultureInfo cultura, out DateTime fecha) => DateTime.TryParse(texto, cultura,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal | DateTimeStyles.AllowWhiteSpaces, out fecha);
            var dados = textos.Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            var cultura = culturas.FirstOrDefault(c => dados.All(t => Leer(t, c, out _)));
            return textos.Select(t => (cultura != null ? new List<CultureInfo> { cultura } : culturas)
                .Select(c => Leer(t, c, out var f) ? f : (DateTime?)null).FirstOrDefault(f => f != null)).ToArray();
        }

        #region Seguridad y dispositivos

        public Sesion? SesionDe(string? token)
        {
            return !string.IsNullOrEmpty(token) && sesiones.TryGetValue(token, out var sesion) ? sesion : null;
        }

        public int EntornoSuscripcion(string? nombre)
        {
            var suscripcion = suscripciones.FirstOrDefault(s => string.Equals(s.S("Nombre"), nombre, StringComparison.OrdinalIgnoreCase))
                ?? throw new FalloPeticion(404, $"La suscripción '{nombre}' no existe");
            return suscripcion.I("Entorno") ?? 0;
        }

        /// <summary>
        /// Comprueba suscripción, usuario y contraseña y abre una sesión con un token aleatorio. Con validarpersona, la
        /// persona enlazada al usuario (si tiene) debe existir.
        /// </summary>
        public string Login(string? suscripcion, string? usuario, string? password, bool validarPersona, string? aplicacion)
        {
            var sus = suscripciones.FirstOrDefault(s => string.Equals(s.S("Nombre"), suscripcion, StringComparison.OrdinalIgnoreCase))
                ?? throw new FalloPeticion(404, $"La suscripción '{suscripcion}' no existe");
            var usu = sus.Objetos("Usuarios").FirstOrDefault(u => string.Equals(u.S("UserName"), usuario, StringComparison.OrdinalIgnoreCase));
            if (usu == null || usu.S("Password") != password) throw new FalloPeticion(401, "Usuario o contraseña incorrectos");
            if (validarPersona && usu.I("IdPersona") > 0 && Buscar(personas, usu.I("IdPersona")) == null)
                throw new FalloPeticion(409, "La persona asociada al usuario no existe");
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            sesiones[token] = new Sesion(token, sus, usu, aplicacion, DateTime.UtcNow);
            return token;
        }

        /// <summary>
        /// El TokenUsuario de la sesión: FullName y Erp.PersonaAsociada son los que lee el cliente.
        /// </summary>
        public JObject TokenUsuario(Sesion sesion)
        {
            return new JObject
            {
                ["Token"] = sesion.Token, ["IdUsuario"] = sesion.Usuario.Id(), ["UserName"] = sesion.Usuario.S("UserName"),
                ["FullName"] = sesion.Usuario.S("FullName"), ["Suscripcion"] = sesion.Suscripcion.S("Nombre"),
                ["Aplicacion"] = sesion.Aplicacion, ["FechaInicio"] = sesion.Inicio,
                ["Erp"] = new JObject { ["PersonaAsociada"] = sesion.Usuario.I("IdPersona") ?? 0 }
            };
        }

        public bool Logout(Sesion sesion)
        {
            return sesiones.Remove(sesion.Token);
        }

        /// <summary>
        /// Registra el dispositivo en la suscripción: uno nuevo recibe el número siguiente; el mismo Identificador
        /// recupera el suyo y actualiza nombre y último acceso.
        /// </summary>
        public JObject GuardarDispositivo(Sesion sesion, JToken? cuerpo)
        {
            var identificador = cuerpo.S("Identificador");
            if (string.IsNullOrEmpty(identificador)) throw new FalloPeticion(400, "El dispositivo no trae Identificador");
            var idSuscripcion = sesion.Suscripcion.Id();
            var dispositivo = dispositivos.FirstOrDefault(d => d.I("IdSuscripcion") == idSuscripcion && d.S("Identificador") == identificador);
            if (dispositivo == null)
            {
                ultimoDispositivo++;
                dispositivo = new JObject
                {
                    ["Id"] = ultimoDispositivo, ["IdQuatera"] = ultimoDispositivo, ["IdSuscripcion"] = idSuscripcion, ["Identificador"] = identificador,
                    ["NumeroDispositivoFrontal"] = dispositivos.Count(d => d.I("IdSuscripcion") == idSuscripcion) + 1
                };
                dispositivos.Add(dispositivo);
            }
            dispositivo["Nombre"] = cuerpo.S("Nombre") ?? dispositivo.S("Nombre");
            dispositivo["FechaUltimoAcceso"] = cuerpo.F("FechaUltimoAcceso") ?? DateTime.UtcNow;
            return dispositivo.Copia();
        }

        /// <summary>
        /// Recibe el correo ({"mailItem": MailMessage, "origen": n}) y lo anota en la consola.
        /// </summary>
        public bool GuardarCorreo(Sesion sesion, JToken? cuerpo)
        {
            var correo = cuerpo.V("mailItem") as JObject ?? throw new FalloPeticion(400, "Falta mailItem");
            var para = correo.Objetos("To").Select(d => d.S("Address"));
            Console.WriteLine($"Correo de {correo.V("From").S("Address")} para {string.Join(", ", para)}: {correo.S("Subject")}");
            return true;
        }

        #endregion

        #region Catálogos

        public JArray Personas() => new JArray(personas.Select(p => p.Copia()));

        public JArray Almacenes() => new JArray(almacenes.Select(a => a.Copia()));

        /// <summary>
        /// La lista de áreas va sin imagen ni localizaciones: el cliente las pide por id (AreasViewModel.LoadAreaInfo).
        /// </summary>
        public JToken Areas(int? id)
        {
            if (id != null) return Existente(areas, id, "El área").Copia();
            return new JArray(areas.Select(a =>
            {
                var area = a.Copia();
                area.Remove("Imagen");
                area.Remove("Localizaciones");
                return area;
            }));
        }

        public JObject LocalizacionDeSeccion(int? idSeccion)
        {
            var seccion = Existente(secciones, idSeccion, "La sección");
            return Existente(localizaciones, seccion.I("IdLocalizacion"), "La localización").Copia();
        }

        public JToken Recursos(int? id, string? texto, int? numItems)
        {
            if (id != null) return Existente(recursos, id, "El recurso").Copia();
            return new JArray(Limitar(recursos.Where(r => r.Coincide(texto, "Nombre", "Descripcion", "UndMedidaNombre", "PersonaNombre")), numItems).Select(r => r.Copia()));
        }

        public JObject RecursoDePersona(Sesion sesion)
        {
            var idPersona = sesion.Usuario.I("IdPersona");
            return (recursos.FirstOrDefault(r => idPersona > 0 && r.I("IdPersona") == idPersona)
                ?? throw new FalloPeticion(404, "El usuario no tiene recurso de persona")).Copia();
        }

        public JToken ProductosServicio(int? id, string? texto, int? idAlmacen, int? numItems)
        {
            if (id != null) return Existente(productosServicio, id, "El producto").Copia();
            var lista = productosServicio.Where(p => p.Coincide(texto, "Codigo", "Nombre", "Descripcion")
                && (idAlmacen == null || p.A("IdAlmacenes").Any(a => (int)a == idAlmacen)));
            return new JArray(Limitar(lista, numItems).Select(p => p.Copia()));
        }

        public JArray ProductosAgricolas(string? texto, int? numItems)
        {
            var lista = productosAgricolas.Where(p => p.Coincide(texto, "Codigo", "Nombre", "Descripcion", "Variedad", "Color", "DenominacionOrigen"));
            return new JArray(Limitar(lista, numItems).Select(p => p.Copia()));
        }

        public JToken TiposOperacion(int? id)
        {
            if (id != null) return Existente(tiposOperaciones, id, "El tipo de operación").Copia();
            return new JArray(tiposOperaciones.Select(t => t.Copia()));
        }

        public JToken Escandallos(int? id)
        {
            if (id != null) return Existente(escandallos, id, "El escandallo").Copia();
            return new JArray(escandallos.Select(e => e.Copia()));
        }

        public JArray Compras(int? id, string? texto, string? ultimoId)
        {
            var lista = compras.Where(c => (id == null || c.Id() == id) && c.Coincide(texto, "Código Producto", "Producto", "Cuenta", "Numero Compra", "N Factura"));
            return new JArray(DespuesDe(lista, ultimoId).Select(c => c.Copia()));
        }

        public JArray Ventas(int? id, string? texto, string? ultimoId)
        {
            var lista = ventas.Where(v => (id == null || v.Id() == id) && v.Coincide(texto, "Código Producto", "Producto", "Cuenta", "Nº Factura", "Nº Nota"));
            return new JArray(DespuesDe(lista, ultimoId).Select(v => v.Copia()));
        }

        #endregion

        #region Envases, ficha, movimientos y lotes

        /// <summary>
        /// Estado actual de los envases: el de la semilla con las operaciones ejecutadas aplicadas por orden de fecha.
        /// </summary>
        Dictionary<int, JObject> EstadoEnvases()
        {
            var estado = envases.ToDictionary(e => e.Id(), e => e.Copia());
            var ejecutadas = operaciones.Where(o => o.I("IdEstadoOperacion") == ESTADO_EJECUTADA)
                .OrderBy(o => FechaMovimiento(o) ?? DateTime.MinValue).ThenBy(o => o.Id());
            foreach (var operacion in ejecutadas)
            {
                foreach (var fila in operacion.Objetos("OperacionesEnvases"))
                {
                    if (estado.TryGetValue(fila.I("IdEnvase") ?? 0, out var envase)) Aplicar(envase, operacion, fila);
                }
            }
            foreach (var envase in estado.Values) Completar(envase);
            return estado;
        }

        /// <summary>
        /// Una fila de operación mueve VolumenTrasiego (positivo en destino, negativo en origen). El destino toma producto,
        /// lote y analíticas de la fila; un envase que queda vacío pierde producto, lote y analíticas.
        /// </summary>
        void Aplicar(JObject envase, JObject operacion, JObject fila)
        {
            var antes = envase.D("CantidadActual") ?? 0;
            var despues = Math.Max(0, antes + (fila.D("VolumenTrasiego") ?? 0));
            envase["CantidadActual"] = despues;
            if (fila.B("EsDestino") && despues > 0)
            {
                if (fila.I("IdProductoAgricola") is int producto) envase["IdProductoAgricola"] = producto;
                if (fila.I("IdLote") is int lote)
                {
                    envase["IdLote"] = lote;
                    envase["Lote"] = fila.S("Lote");
                }
                if (antes == 0) envase["FechaInicializacion"] = FechaMovimiento(operacion);
                var analiticas = envase.A("AnaliticasValores");
                foreach (var valor in fila.Objetos("AnaliticaValores"))
                {
                    var tipo = valor.I("IdTipoAnalitica");
                    analiticas.Where(a => a.I("IdTipoAnalitica") == tipo).ToList().ForEach(a => a.Remove());
                    analiticas.Add(new JObject
                    {
                        ["IdTipoAnalitica"] = tipo,
                        ["AnaliticaValor"] = new JObject { ["ValorNumerico"] = valor.D("ValorNumerico") ?? 0, ["ValorGenerico"] = valor.S("ValorGenerico") }
                    });
                }
                if (analiticas.Parent == null) envase["AnaliticasValores"] = analiticas;
            }
            if (despues == 0)
            {
                foreach (var campo in new[] { "IdProductoAgricola", "IdLote", "Lote", "FechaInicializacion", "Grado" }) envase[campo] = null;
                envase["AnaliticasValores"] = new JArray();
            }
        }

        /// <summary>
        /// Completa los campos de EnvasesEntity que dependen de la sección, el producto y las analíticas.
        /// </summary>
        void Completar(JObject envase)
        {
            var seccion = Buscar(secciones, envase.I("IdSeccion"));
            var localizacion = Buscar(localizaciones, seccion.I("IdLocalizacion"));
            var area = Buscar(areas, localizacion.I("IdArea"));
            var producto = Buscar(productosAgricolas, envase.I("IdProductoAgricola"));
            envase["IdArea"] = area.Id();
            envase["Area"] = area.S("Nombre");
            envase["NombreAreaLocalizacionSeccion"] = seccion.S("NombreAreaLocalizacionSeccion");
            envase["NombreCodigo"] = $"{envase.S("Codigo")} - {envase.S("Nombre")}";
            envase["NombreEnvase"] = envase.S("Nombre");
            envase["ProductoNombre"] = producto.S("Nombre");
            envase["CodigoProducto"] = producto.S("Codigo");
            envase["IdProducto"] = producto.I("IdProductoServicio");
            var idGrado = semilla.I("IdTipoAnaliticaGrado");
            foreach (var analitica in envase.Objetos("AnaliticasValores"))
            {
                var tipo = Buscar(tiposAnaliticas, analitica.I("IdTipoAnalitica"));
                var valor = analitica.V("AnaliticaValor") as JObject ?? new JObject();
                var numero = valor.D("ValorNumerico") ?? 0;
                analitica["Id"] = envase.Id() * 100 + tipo.Id();
                analitica["IdEnvase"] = envase.Id();
                analitica["TipoAnalitica"] = tipo?.Copia();
                valor["Id"] = analitica["Id"];
                valor["IdTipoAnalitica"] = tipo.Id();
                valor["TipoAnalitica"] = tipo?.Copia();
                valor["NombreTipoAnalitica"] = tipo.S("Nombre");
                valor["NombreUnidad"] = tipo.S("UndMedidaNombre");
                valor["ValorNumerico"] = numero;
                valor.Rellenar("ValorGenerico", numero.ToString(CultureInfo.InvariantCulture));
                valor.Rellenar("Calculado", false);
                if (valor.Parent == null) analitica["AnaliticaValor"] = valor;
                if (tipo.Id() == idGrado) envase["Grado"] = numero.ToString(CultureInfo.InvariantCulture);
            }
        }

        public JObject Envase(int? id)
        {
            return Envase(EstadoEnvases(), id);
        }

        static JObject Envase(Dictionary<int, JObject> estado, int? id)
        {
            return estado.GetValueOrDefault(id ?? 0) ?? throw new FalloPeticion(404, $"El envase {id} no existe");
        }

        public JArray EnvasesSeccion(int? idSeccion)
        {
            return new JArray(EstadoEnvases().Values.Where(e => e.I("IdSeccion") == idSeccion));
        }

        public JArray BuscarEnvases(string? texto, int? numItems)
        {
            var lista = EstadoEnvases().Values.Where(e => e.Coincide(texto, "Codigo", "Nombre", "NombreCodigo", "ProductoNombre", "CodigoProducto", "Lote", "NombreAreaLocalizacionSeccion"));
            return new JArray(Limitar(lista, numItems));
        }

        IEnumerable<JObject> OperacionesDeEnvase(int id)
        {
            return operaciones.Where(o => o.I("IdEstadoOperacion") != ESTADO_ELIMINADA && o.Objetos("OperacionesEnvases").Any(f => f.I("IdEnvase") == id))
                .OrderByDescending(o => FechaMovimiento(o) ?? DateTime.MinValue).ThenByDescending(o => o.Id());
        }

        /// <summary>
        /// Ficha del envase: su estado actual (producto, lote, cantidad y analíticas que dejaron las operaciones
        /// ejecutadas) y las operaciones no eliminadas que lo tocan.
        /// </summary>
        public JObject FichaEnvase(int? id)
        {
            var estado = EstadoEnvases();
            var envase = Envase(estado, id);
            return new JObject
            {
                ["Id"] = envase.Id(), ["Nombre"] = envase.S("Nombre"), ["CodigoEnvase"] = envase.S("Codigo"), ["Descripcion"] = envase.S("Descripcion"),
                ["FechaInicio"] = envase.V("FechaInicializacion"), ["Producto"] = envase.S("ProductoNombre"),
                ["PorcientoProducto"] = envase.I("IdProductoAgricola") != null ? 100 : 0, ["LoteActual"] = envase.S("Lote"),
                ["CantidadContenida"] = envase.D("CantidadActual") ?? 0, ["LitrosCapacidad"] = envase.D("LitrosCapacidad") ?? 0,
                ["LitrosMaximoLlenado"] = envase.D("LitrosMaximoLlenado") ?? 0, ["IdGrupoEnvase"] = envase.I("IdGrupoEnvase") ?? 0,
                ["Analiticas"] = new JArray(envase.Objetos("AnaliticasValores").Select(a => a.V("AnaliticaValor"))),
                ["Operaciones"] = new JArray(OperacionesDeEnvase(envase.Id()).Select(o => ParaEnviar(o, estado)))
            };
        }

        /// <summary>
        /// Movimientos del envase (OperacionesXEntity): una fila por cada línea de operación que lo toca, la más reciente primero.
        /// </summary>
        public JArray MovimientosEnvase(int? id, string? ultimoId)
        {
            var envase = Envase(id);
            var filas = OperacionesDeEnvase(envase.Id())
                .SelectMany(o => o.Objetos("OperacionesEnvases").Where(f => f.I("IdEnvase") == envase.Id()).Select(f => Movimiento(o, f)));
            return new JArray(DespuesDe(filas, ultimoId));
        }

        static JObject Movimiento(JObject operacion, JObject? fila)
        {
            return new JObject
            {
                ["Id"] = operacion.Id(), ["Fecha"] = FechaMovimiento(operacion), ["Volumen Envase"] = fila.D("VolumenEnvase") ?? 0,
                ["Operación"] = operacion.S("NombreTipoOperacion"), ["Volumen Operación"] = fila.D("VolumenTrasiego") ?? 0,
                ["IdEnvase"] = fila.I("IdEnvase") ?? 0, ["Producto"] = fila.S("NombreProductoAgricola"), ["EsDestino"] = fila.B("EsDestino"),
                ["FechaPlanificacionUTC"] = operacion.V("FechaPlanificacionUTC"), ["NombreTipoOperacion"] = operacion.S("NombreTipoOperacion"),
                ["IdTipoOperacion"] = operacion.I("IdTipoOperacion"), ["NombreEstadoOperacion"] = operacion.S("NombreEstadoOperacion"),
                ["NombreRecurso"] = operacion.S("NombreRecurso")
            };
        }

        /// <summary>
        /// Propone el lote de un envase destino según ConfiguracionLote: fecha, código de producto, código de envase
        /// y el número siguiente al mayor de los lotes conocidos (los 6 últimos dígitos, como LoteToInt).
        /// </summary>
        public string NuevoLote(string? codProducto, string? codEnvase)
        {
            var configuracion = semilla.V("ConfiguracionLote");
            var siguiente = lotes.Select(l => l.I("Numeracion") ?? 0).DefaultIfEmpty(0).Max() + 1;
            return DateTime.UtcNow.ToString(configuracion.S("FormatoFecha") ?? "yyMMdd", CultureInfo.InvariantCulture)
                + (configuracion.B("CodigoProducto") ? codProducto : null)
                + (configuracion.B("CodigoEnvase") ? codEnvase : null)
                + siguiente.ToString(CultureInfo.InvariantCulture).PadLeft(configuracion.I("Autonumerico") ?? 6, '0');
        }

        #endregion

        #region Operaciones

        /// <summary>
        /// La operación guardada con los datos que cambian con el tiempo: el envase actual de cada línea.
        /// </summary>
        JObject ParaEnviar(JObject operacion, Dictionary<int, JObject> estado)
        {
            var copia = operacion.Copia();
            foreach (var fila in copia.Objetos("OperacionesEnvases")) fila["EnvaseEntity"] = estado.GetValueOrDefault(fila.I("IdEnvase") ?? 0)?.Copia();
            return copia;
        }

        public JObject Operacion(int? id)
        {
            return ParaEnviar(Existente(operaciones, id, "La operación"), EstadoEnvases());
        }

        /// <summary>
        /// Guarda una operación (Id 0 = nueva). Numera la operación y sus líneas, corrige IdOperacion en todas (el cliente
        /// las deja a 0 en una operación nueva), da de alta los lotes nuevos y rellena los nombres que muestra el cliente.
        /// </summary>
        public JObject GuardarOperacion(JToken? cuerpo)
        {
            var operacion = cuerpo as JObject ?? throw new FalloPeticion(400, "Falta la operación");
            var idEstado = operacion.I("IdEstadoOperacion") ?? 0;
            if (!Estados.ContainsKey(idEstado)) throw new FalloPeticion(400, $"Estado de operación {idEstado} no válido");
            var tipo = Existente(tiposOperaciones, operacion.I("IdTipoOperacion"), "El tipo de operación");
            var id = operacion.Id();
            var anterior = id == 0 ? null : Existente(operaciones, id, "La operación");
            if (anterior == null) id = ++ultimaOperacion;
            operacion["Id"] = id;
            operacion["Numero"] = anterior?.S("Numero") ?? $"OP-{id:D6}";
            foreach (var nombre in FilasOperacion)
            {
                var previas = anterior.Objetos(nombre).Select(f => f.Id()).ToHashSet();
                var filas = new JArray(operacion.Objetos(nombre));
                foreach (JObject fila in filas)
                {
                    if (!previas.Contains(fila.Id())) fila["Id"] = ++ultimaFila;
                    fila["IdOperacion"] = id;
                }
                operacion[nombre] = filas;
            }
            var estado = EstadoEnvases();
            foreach (var fila in operacion.Objetos("OperacionesEnvases"))
            {
                fila.Rellenar("IdProductoAgricola", Envase(estado, fila.I("IdEnvase")).V("IdProductoAgricola"));
                fila.Remove("EnvaseEntity");
                var producto = Buscar(productosAgricolas, fila.I("IdProductoAgricola"));
                fila["NombreProductoAgricola"] = producto.S("Nombre") ?? fila.S("NombreProductoAgricola");
                fila["CodigoProductoAgricola"] = producto.S("Codigo") ?? fila.S("CodigoProductoAgricola");
                var textoLote = fila.V("LoteEntity").S("Lote") ?? fila.S("Lote");
                if (string.IsNullOrWhiteSpace(textoLote)) continue;
                var lote = lotes.FirstOrDefault(l => l.S("Lote") == textoLote);
                if (lote == null)
                {
                    lote = new JObject
                    {
                        ["Id"] = ++ultimoLote, ["Lote"] = textoLote, ["IdEnvase"] = fila.I("IdEnvase"), ["IdOperacion"] = id, ["IdOperacionEnvase"] = fila.Id(),
                        ["IdProductoServicio2N"] = producto.I("IdProductoServicio") ?? fila.I("IdProductoServicio") ?? 0, ["Numeracion"] = LoteANumero(textoLote),
                        ["FechaGeneracion"] = fila.V("LoteEntity").F("FechaGeneracion") ?? DateTime.UtcNow
                    };
                    lotes.Add(lote);
                }
                fila["IdLote"] = lote.Id();
                fila["Lote"] = textoLote;
                fila["LoteEntity"] = lote.Copia();
            }
            foreach (var fila in operacion.Objetos("OperacionesMateriasPrimas"))
            {
                fila["NombreProducto"] = Buscar(productosServicio, fila.I("IdProductoServicio")).S("Nombre") ?? fila.S("NombreProducto");
                fila["NombreAlmacen"] = Buscar(almacenes, fila.I("IdAlmacen")).S("Descripcion");
            }
            foreach (var fila in operacion.Objetos("OperacionesProductosTerminados").Where(f => (f.I("IdProductoServicio") ?? 0) == 0))
            {
                fila["IdProductoServicio"] = Buscar(productosAgricolas, fila.I("IdProductoAgricola")).I("IdProductoServicio") ?? 0;
            }
            foreach (var fila in operacion.Objetos("OperacionesRecursos"))
            {
                fila["Recurso"] = Existente(recursos, fila.I("IdRecurso"), "El recurso").Copia();
            }
            foreach (var fila in operacion.Objetos("OperacionesCompras"))
            {
                var compra = Buscar(compras, fila.I("IdDetalleCompra"));
                if (compra == null) continue;
                fila.Rellenar("FechaCompra", compra.V("Fecha"));
                fila.Rellenar("NumeroCompra", compra.V("Numero Compra"));
                fila.Rellenar("NFactura", compra.V("N Factura"));
                fila.Rellenar("CuentaNombre", compra.V("Cuenta"));
                fila.Rellenar("Producto", compra.V("Producto"));
                fila.Rellenar("CodigoProducto", compra.V("Código Producto"));
                fila.Rellenar("Unidades", compra.V("Unidades"));
                fila.Rellenar("Serie", compra.V("Serie"));
                fila.Rellenar("PrecioUnitario", compra.V("Precio Unitario"));
            }
            foreach (var fila in operacion.Objetos("OperacionesVentas"))
            {
                var venta = Buscar(ventas, fila.I("IdVentaDetalle"));
                if (venta == null) continue;
                fila.Rellenar("FechaVenta", venta.V("Fecha"));
                fila.Rellenar("NumeroVenta", venta.S("Nº Nota"));
                fila.Rellenar("NFactura", venta.V("Nº Factura"));
                fila.Rellenar("CuentaNombre", venta.V("Cuenta"));
                fila.Rellenar("Producto", venta.V("Producto"));
                fila.Rellenar("Unidades", venta.V("Unidades"));
                fila.Rellenar("Serie", venta.S("Serie"));
                fila.Rellenar("PrecioUnitario", venta.V("Precio Unitario"));
            }
            operacion["TipoOperacion"] = tipo.Copia();
            operacion["NombreTipoOperacion"] = tipo.S("Nombre");
            operacion["NombreEstadoOperacion"] = Estados[idEstado];
            operacion["Estado"] = Estados[idEstado];
            operacion["Responsable"] = Buscar(personas, operacion.I("IdResponsable")).S("Nombre");
            operacion["Escandallo"] = Buscar(escandallos, operacion.I("IdEscandallo")).S("Nombre");
            operacion["NombreRecurso"] = string.Join(", ", operacion.Objetos("OperacionesRecursos").Select(r => r.V("Recurso").S("Nombre")));
            operacion["HoraPlanificacionUTC"] = FechaLista(operacion)?.ToString("HH:mm", CultureInfo.InvariantCulture);
            if (anterior != null) operaciones[operaciones.IndexOf(anterior)] = operacion;
            else operaciones.Add(operacion);
            return ParaEnviar(operacion, EstadoEnvases());
        }

        /// <summary>
        /// Ids de las operaciones ejecutadas después de esta (por fecha de movimiento) que tocan alguno de sus envases:
        /// si hay alguna, el cliente no deja guardar esta como ejecutada.
        /// </summary>
        public List<int> OperacionesSiguientes(JToken? cuerpo)
        {
            var operacion = cuerpo as JObject ?? throw new FalloPeticion(400, "Falta la operación");
            var fecha = FechaMovimiento(operacion) ?? DateTime.UtcNow;
            var envasesOperacion = operacion.Objetos("OperacionesEnvases").Select(f => f.I("IdEnvase")).ToHashSet();
            return operaciones.Where(o => o.Id() != operacion.Id() && o.I("IdEstadoOperacion") == ESTADO_EJECUTADA && FechaMovimiento(o) > fecha
                    && o.Objetos("OperacionesEnvases").Any(f => envasesOperacion.Contains(f.I("IdEnvase"))))
                .OrderBy(o => FechaMovimiento(o)).Select(o => o.Id()).ToList();
        }

        /// <summary>
        /// Búsqueda de operaciones, la más reciente primero. Filtros: estado (0 = todos), responsable, intervalo de
        /// fechas [inicio, fin + 1 día) para que el día de fin cuente entero.
        /// </summary>
        public JArray BuscarOperaciones(int? numItems, int? estado, int? idResponsable, string? inicio, string? fin)
        {
            var fechas = LeerFechas(inicio, fin);
            var lista = operaciones.Where(o => (estado is null or 0 || o.I("IdEstadoOperacion") == estado)
                && (idResponsable is null or 0 || o.I("IdResponsable") == idResponsable)
                && (fechas[0] == null || FechaLista(o) >= fechas[0])
                && (fechas[1] == null || FechaLista(o) < fechas[1]!.Value.AddDays(1)))
                .OrderByDescending(o => FechaLista(o) ?? DateTime.MinValue).ThenByDescending(o => o.Id());
            var estadoEnvases = EstadoEnvases();
            return new JArray(Limitar(lista, numItems).Select(o => ParaEnviar(o, estadoEnvases)));
        }

        #endregion
    }
}
