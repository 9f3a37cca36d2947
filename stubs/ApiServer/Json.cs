// Stand-in for the app's API server: helpers to read and write the entities as Json.NET trees, with the
// property names of the app's entity classes (PascalCase, read case-insensitively like the client does).
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BravoVia.ApiServer
{
    /// <summary>
    /// Fallo de una petición: el código HTTP (V3) o el code del sobre (V2) y el mensaje.
    /// </summary>
    public class FalloPeticion : Exception
    {
        public int Codigo { get; }

        public FalloPeticion(int codigo, string mensaje) : base(mensaje)
        {
            Codigo = codigo;
        }
    }

    /// <summary>
    /// Lectura y escritura de entidades como JObject.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Las fechas se leen y se guardan en UTC, tanto las ISO como las "\/Date(ms+hhmm)\/" que envía el cliente; los
        /// comentarios (los de seed.json) se saltan.
        /// </summary>
        public static JToken Leer(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto)) return JValue.CreateNull();
            using var lector = new JsonTextReader(new StringReader(texto))
            {
                DateParseHandling = DateParseHandling.DateTime,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };
            return JToken.Load(lector, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
        }

        public static string Escribir(object? valor)
        {
            return valor is JToken token ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(valor);
        }

        public static JToken? V(this JToken? o, string nombre)
        {
            var valor = (o as JObject)?.GetValue(nombre, StringComparison.OrdinalIgnoreCase);
            return valor == null || valor.Type == JTokenType.Null || valor is JValue { Value: null } ? null : valor;
        }

        public static string? S(this JToken? o, string nombre)
        {
            var valor = o.V(nombre);
            return valor is JValue v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : null;
        }

        public static decimal? D(this JToken? o, string nombre)
        {
            var valor = o.V(nombre);
            if (valor == null) return null;
            if (valor.Type == JTokenType.Integer || valor.Type == JTokenType.Float) return (decimal)valor;
            return decimal.TryParse(o.S(nombre), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
        }

        public static int? I(this JToken? o, string nombre)
        {
            return (int?)o.D(nombre);
        }

        public static int Id(this JToken? o)
        {
            return o.I("Id") ?? 0;
        }

        public static bool B(this JToken? o, string nombre)
        {
            var valor = o.V(nombre);
            return valor != null && valor.Type == JTokenType.Boolean && (bool)valor;
        }

        public static DateTime? F(this JToken? o, string nombre)
        {
            var valor = o.V(nombre);
            return valor != null && valor.Type == JTokenType.Date ? ((DateTime)valor).ToUniversalTime() : null;
        }

        public static JArray A(this JToken? o, string nombre)
        {
            return o.V(nombre) as JArray ?? new JArray();
        }

        public static IEnumerable<JObject> Objetos(this JToken? o, string nombre)
        {
            return o.A(nombre).OfType<JObject>();
        }

        public static JObject Copia(this JObject o)
        {
            return (JObject)o.DeepClone();
        }

        /// <summary>
        /// Pone el valor solo si la propiedad falta o es null (para completar filas que llegan a medias).
        /// </summary>
        public static void Rellenar(this JObject o, string nombre, JToken? valor)
        {
            if (o.V(nombre) == null && valor != null) o[nombre] = valor;
        }

        /// <summary>
        /// Búsqueda de texto sin distinguir mayúsculas ni acentos en cualquiera de los campos dados.
        /// </summary>
        public static bool Coincide(this JObject o, string? texto, params string[] campos)
        {
            if (string.IsNullOrWhiteSpace(texto)) return true;
            var buscado = texto.Trim();
            return campos.Any(c => o.S(c) is string valor
                && CultureInfo.InvariantCulture.CompareInfo.IndexOf(valor, buscado, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0);
        }
    }
}
