// Stand-in for the app's API server: the back end that BravoVia's ApiRest/ApiClient and BaseWebService call
// (the routes its ApiRest calls, the connection probe and the e-mail route). V2 routes answer the envelope
// {"success","code","message","response"}; V3 routes answer the bare value. State lives in memory, loaded from
// seed.json at start. Start: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080
using BravoVia.ApiServer;
using Newtonsoft.Json.Linq;

// Every route reads its query values, token or body, then calls the one shared DatosServidor
// instance inside lock(datos), so handlers run one at a time against it. The body is read before
// the lock is taken, both in V3 and in the device route, which reads it before calling V2. V2
// routes take the token from the query and fall back to the authtoken header, while V3 routes read
// only the header. The path-fixing middleware is registered before UseRouting so that routes match
// the corrected path.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
// Sin --urls (ni ASPNETCORE_URLS) escucha solo en la interfaz local.
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
var datos = new DatosServidor(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
var app = builder.Build();

// Una dirección base con '/' final (Ensayo, Desarrollo) produce "//api/...": se quita la barra sobrante antes del enrutado.
app.Use((contexto, siguiente) =>
{
    var ruta = contexto.Request.Path.Value;
    if (ruta != null && ruta.StartsWith("//")) contexto.Request.Path = "/" + ruta.TrimStart('/');
    return siguiente(contexto);
});
app.UseRouting();

string? Q(HttpContext c, string clave) => c.Request.Query.TryGetValue(clave, out var valor) ? valor.ToString() : null;
int? QEntero(HttpContext c, string clave) => int.TryParse(Q(c, clave), out var n) ? n : null;
string? Token(HttpContext c) => string.IsNullOrEmpty(Q(c, "token")) ? c.Request.Headers["authtoken"].ToString() : Q(c, "token");
IResult JsonResultado(object? valor) => Results.Text(Json.Escribir(valor), "application/json; charset=utf-8");
async Task<JToken?> Cuerpo(HttpContext c) => Json.Leer(await new StreamReader(c.Request.Body).ReadToEndAsync());

// V2: siempre HTTP 200 con el sobre; un fallo va como success=false con su mensaje (el cliente lo registra).
IResult V2(Func<object?> accion)
{
    try
    {
        object? respuesta;
        lock (datos) respuesta = accion();
        return JsonResultado(new JObject
        {
            ["success"] = true, ["code"] = 0, ["message"] = null,
            ["response"] = respuesta == null ? JValue.CreateNull() : respuesta as JToken ?? JToken.FromObject(respuesta)
        });
    }
    catch (FalloPeticion fallo)
    {
        return JsonResultado(new JObject { ["success"] = false, ["code"] = fallo.Codigo, ["message"] = fallo.Message, ["response"] = null });
    }
}

Sesion SesionV2(HttpContext c) => datos.SesionDe(Token(c)) ?? throw new FalloPeticion(401, "Token no válido o sesión cerrada");

// V3: el valor sin sobre; sin token válido 401, y cualquier otro fallo con su código HTTP (el cliente solo mira que no sea 2xx).
async Task V3(HttpContext c, Func<Sesion, JToken?, object?> accion, bool conCuerpo = false)
{
    IResult resultado;
    var sesion = datos.SesionDe(c.Request.Headers["authtoken"].ToString());
    if (sesion == null)
    {
        resultado = Results.Text("Token no válido o sesión cerrada", statusCode: 401);
    }
    else
    {
        try
        {
            var cuerpo = conCuerpo ? await Cuerpo(c) : null;
            object? respuesta;
            lock (datos) respuesta = accion(sesion, cuerpo);
            resultado = JsonResultado(respuesta);
        }
        catch (FalloPeticion fallo)
        {
            resultado = Results.Text(fallo.Message, statusCode: fallo.Codigo);
        }
        catch (Newtonsoft.Json.JsonException fallo)
        {
            resultado = Results.Text(fallo.Message, statusCode: 400);
        }
    }
    await resultado.ExecuteAsync(c);
}

// Comprobación de conexión de BaseWebService: sin token, responde true.
app.MapGet("/api/v3/conexion", () => JsonResultado(true));

// Seguridad (V2).
app.MapGet("/api/v2/seguridadinternet/GetEntornoSuscripcion", (HttpContext c) => V2(() => datos.EntornoSuscripcion(Q(c, "nombreSuscripcion"))));
app.MapGet("/api/v2/seguridadinternet/login", (HttpContext c) => V2(() => datos.Login(Q(c, "suscripcion"), Q(c, "usuario"), Q(c, "password"),
    string.Equals(Q(c, "validarpersona"), "true", StringComparison.OrdinalIgnoreCase), Q(c, "aplicacion"))));
app.MapGet("/api/v2/seguridadinternet/tokenUsuarioTpv", (HttpContext c) => V2(() => datos.TokenUsuario(SesionV2(c))));
app.MapGet("/api/v2/seguridadinternet/logout", (HttpContext c) => V2(() => datos.Logout(SesionV2(c))));
app.MapPost("/api/v2/dispositivos/saveDispositivoLocal", async (HttpContext c) =>
{
    var cuerpo = await Cuerpo(c);
    await V2(() => datos.GuardarDispositivo(SesionV2(c), cuerpo)).ExecuteAsync(c);
});

// Correo (V3).
app.MapPost("/api/v3/comunicacion/sendemail", (HttpContext c) => V3(c, (s, cuerpo) => datos.GuardarCorreo(s, cuerpo), true));

// Áreas, localizaciones y envases (V3).
app.MapGet("/api/v3/areas", (HttpContext c) => V3(c, (s, _) => datos.Areas(QEntero(c, "id"))));
app.MapGet("/api/v3/areas/getlocalizacionbyseccion", (HttpContext c) => V3(c, (s, _) => datos.LocalizacionDeSeccion(QEntero(c, "idSeccion"))));
app.MapGet("/api/v3/envases/buscar/seccion", (HttpContext c) => V3(c, (s, _) => datos.EnvasesSeccion(QEntero(c, "id"))));
app.MapGet("/api/v3/envases/buscar", (HttpContext c) => V3(c, (s, _) => datos.BuscarEnvases(Q(c, "param"), QEntero(c, "numItems"))));
app.MapGet("/api/v3/envases", (HttpContext c) => V3(c, (s, _) => datos.Envase(QEntero(c, "id"))));
app.MapGet("/api/v3/fichaenvase", (HttpContext c) => V3(c, (s, _) => datos.FichaEnvase(QEntero(c, "id"))));
app.MapGet("/api/v3/operacionenvase/buscar/envase", (HttpContext c) => V3(c, (s, _) => datos.MovimientosEnvase(QEntero(c, "id"), Q(c, "ultimoIdPagina"))));
app.MapGet("/api/v3/operaciones/getlote", (HttpContext c) => V3(c, (s, _) => datos.NuevoLote(Q(c, "codProducto"), Q(c, "codEnvase"))));

// Operaciones (V3).
app.MapGet("/api/v3/operaciones", (HttpContext c) => V3(c, (s, _) => datos.Operacion(QEntero(c, "id"))));
app.MapPost("/api/v3/operaciones", (HttpContext c) => V3(c, (s, cuerpo) => datos.GuardarOperacion(cuerpo), true));
app.MapPost("/api/v3/operaciones/getnextoperaciones", (HttpContext c) => V3(c, (s, cuerpo) => datos.OperacionesSiguientes(cuerpo), true));
app.MapGet("/api/v3/operaciones/buscar", (HttpContext c) => V3(c, (s, _) => datos.BuscarOperaciones(QEntero(c, "numItems"), QEntero(c, "estadoOperacion"),
    QEntero(c, "idResponsable"), Q(c, "fechaSeleccionInicio"), Q(c, "fechaSeleccionFin"))));
app.MapGet("/api/v3/operacionCompra/compraEnvase", (HttpContext c) => V3(c, (s, _) => datos.Compras(null, Q(c, "searchText"), Q(c, "ultimoIdPagina"))));
app.MapGet("/api/v3/operacionCompra/compraEnvaseById", (HttpContext c) => V3(c, (s, _) => datos.Compras(QEntero(c, "id") ?? -1, null, Q(c, "ultimoIdPagina"))));
app.MapGet("/api/v3/operacionVenta/envaseVenta", (HttpContext c) => V3(c, (s, _) => datos.Ventas(null, Q(c, "searchText"), Q(c, "ultimoIdPagina"))));
app.MapGet("/api/v3/operacionVenta/envaseVentaById", (HttpContext c) => V3(c, (s, _) => datos.Ventas(QEntero(c, "id") ?? -1, null, Q(c, "ultimoIdPagina"))));

// Catálogos (V3).
app.MapGet("/api/v3/personas/lessInfo", (HttpContext c) => V3(c, (s, _) => datos.Personas()));
app.MapGet("/api/v3/almacen", (HttpContext c) => V3(c, (s, _) => datos.Almacenes()));
app.MapGet("/api/v3/recursos", (HttpContext c) => V3(c, (s, _) => datos.Recursos(QEntero(c, "id"), null, null)));
app.MapGet("/api/v3/recursos/buscar", (HttpContext c) => V3(c, (s, _) => datos.Recursos(null, Q(c, "param"), QEntero(c, "numItems"))));
app.MapGet("/api/v3/recursos/persona", (HttpContext c) => V3(c, (s, _) => datos.RecursoDePersona(s)));
app.MapGet("/api/v3/productoServicio", (HttpContext c) => V3(c, (s, _) => datos.ProductosServicio(QEntero(c, "id"), null, null, null)));
app.MapGet("/api/v3/productoServicio/getProductosBuscador", (HttpContext c) => V3(c, (s, _) => datos.ProductosServicio(null, Q(c, "param"), QEntero(c, "idAlmacen"), QEntero(c, "numItems"))));
app.MapGet("/api/v3/productosagricolas/buscar", (HttpContext c) => V3(c, (s, _) => datos.ProductosAgricolas(Q(c, "param"), QEntero(c, "numItems"))));
app.MapGet("/api/v3/tipooperaciones", (HttpContext c) => V3(c, (s, _) => datos.TiposOperacion(QEntero(c, "id"))));
app.MapGet("/api/v3/escandallos", (HttpContext c) => V3(c, (s, _) => datos.Escandallos(QEntero(c, "id"))));

app.Run();
