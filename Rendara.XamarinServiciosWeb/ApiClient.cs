namespace Rendara.XamarinServiciosWeb
{
    using Rendara.XamarinServiciosWebBase;
    using Newtonsoft.Json;
    using Polly;
    using Polly.Retry;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web;

    /// <summary>
    /// Clase para cliente de bd
    /// </summary>
    public class ApiClient : IApiClient
    {
        /// <summary>
        /// Constante de tipo string con el nombre para las cabeceras en las peticiones
        /// </summary>
        public const string AUTHTOKEN_HEADER = "authtoken";

        /// <summary>
        /// Valor número entero con el máximo valor de intentos a realizar por aBasse de datos.
        /// </summary>
        private readonly int _maxRetryAttempts;

        /// <summary>
        /// Valor TimeSpan con la pausa entre fallos
        /// </summary>
        private readonly TimeSpan _pauseBetweenFailures;

        /// <summary>
        /// Valor de la librería Polly para guardar la política de reintentos.
        /// </summary>
        private readonly AsyncRetryPolicy _retryPolicy;

        /// <summary>
        /// Valor para definir el timeout de las peticiones
        /// </summary>
        private const int _timeOutMinutes = 4;

        /// <summary>
        /// Valor de tipo HttpClient
        /// </summary>
        private readonly HttpClient _httpClient;


        /// <summary>
        /// Propiedad bd Endpoint base
        /// </summary>
        private string BaseEndpoint { get; set; }

        /// <summary>
        /// Propiedad de tipo string para guardar el token de seguridad
        /// </summary>
        public string Token { get; set; }


        /// <summary>
        /// Para saber el RequestUri
        /// </summary>
        private Uri RequestUri { get; set; }


        /// <summary>
        /// Tipo httpresponsemessage resultado
        /// </summary>
        public HttpResponseMessage ResponseMessage { get; set; }

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="baseEndpoint">Valor base endpoint</param>
        public ApiClient(string baseEndpoint, int timeOut = _timeOutMinutes)
        {
            // Only null is rejected here. An empty or relative base only fails later, when new Uri
            // is built in CreateRequestUri.
            if (baseEndpoint == null)
                throw new ArgumentNullException(nameof(baseEndpoint));

            BaseEndpoint = baseEndpoint;

            // Each ApiClient owns its own HttpClient, and the default headers are changed per
            // call, so instances should not share this client.
            _httpClient = new HttpClient();
            // The timeout is given in minutes and applies to every request made by this HttpClient
            // instance.
            _httpClient.Timeout = TimeSpan.FromMinutes(timeOut);

            _maxRetryAttempts = 3;
            _pauseBetweenFailures = TimeSpan.FromSeconds(2);
            // The wait is fixed and the attempt index is ignored, so every retry waits the same 2
            // seconds.
            _retryPolicy = Policy.Handle<HttpRequestException>().WaitAndRetryAsync(_maxRetryAttempts, i => _pauseBetweenFailures);

        }

        /// <summary>
        /// Petición para obtener todoas las entidades del servicio
        /// </summary>
        /// <param name="url">Valor para la url del servicio</param>
        /// <param name="token">Token de seguridad</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        public async Task<IResponse<List<object>>> GetAllEntitiesV2(string url, string token, string baseEndpoint = null)
        {
            return await GetAsyncV2<List<object>>(url, token, baseEndpoint: baseEndpoint);
        }

        /// <summary>
        /// Petición para obtener todoas las entidades del servicio
        /// </summary>
        /// <param name="url">Valor para la url del servicio</param>
        /// <param name="token">Token de seguridad</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        public async Task<List<object>> GetAllEntitiesV3(string url, string token, string baseEndpoint = null)
        {
            return await GetAsyncV3<List<object>>(url, token, baseEndpoint: baseEndpoint);
        }

        /// <summary>
        /// Petición para obtener todoas las entidades del servicio
        /// </summary>
        /// <param name="url">Valor para la url del servicio</param>
        /// <param name="token">Token de seguridad</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        public async Task<IResponse<List<object>>> PostAllEntitiesV2(string url, string token, string baseEndpoint = null)
        {
            return await PostAsyncV2<List<object>, object>(url, token, baseEndpoint: baseEndpoint);
        }

        /// <summary>
        /// Petición para obtener todoas las entidades del servicio
        /// </summary>
        /// <param name="url">Valor para la url del servicio</param>
        /// <param name="token">Token de seguridad</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        public async Task<List<object>> PostAllEntitiesV3(string url, string token, string baseEndpoint = null)
        {
            return await PostAsyncV3<List<object>, object>(url, token, baseEndpoint: baseEndpoint);
        }

        /// <summary>
        /// Método para hacer una petición get a un servicio.
        /// </summary>
        /// <typeparam name="T">Tipo del objeto a devolver.</typeparam>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="parameters">Diccionario con los parámetros que se envían en la petición. Se pondrán en la ruta de la petición.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve una respuesta con el objeto.</returns>
        public async Task<IResponse<T>> GetAsyncV2<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            // With TypeService.Response, AfterRequest returns a Response<T>. The `as` cast returns
            // null when the body is "null" and does not throw.
            return await GetAsync<T>(urlServicio, token, parameters, TypeService.Response, baseEndpoint) as Response<T>;
        }

        /// <summary>
        /// Método para hacer una petición get a un servicio.
        /// </summary>
        /// <typeparam name="T">Tipo del objeto a devolver.</typeparam>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="parameters">Diccionario con los parámetros que se envían en la petición. Se pondrán en la ruta de la petición.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve una respuesta con el objeto.</returns>
        public async Task<T> GetAsyncV3<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            // The direct cast throws NullReferenceException when T is a value type such as bool
            // and the JSON body is "null", because the deserialized result is then null.
            return (T)await GetAsync<T>(urlServicio, token, parameters, TypeService.NoResponse, baseEndpoint);
        }

        /// <summary>
        /// Método para hacer una petición post a un servicio.
        /// </summary>
        /// <typeparam name="T">Tipo del objeto a devolver.</typeparam>
        /// <typeparam name="S">Tipo del objeto a enviar.</typeparam>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="content">Objeto a enviar.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve una respuesta con el objeto.</returns>
        public async Task<IResponse<T>> PostAsyncV2<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            return await PostAsync<T, S>(urlServicio, token, content, TypeService.Response, baseEndpoint) as Response<T>;
        }

        /// <summary>
        /// Método para hacer una petición post a un servicio.
        /// </summary>
        /// <typeparam name="T">Tipo del objeto a devolver.</typeparam>
        /// <typeparam name="S">Tipo del objeto a enviar.</typeparam>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="content">Objeto a enviar.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve una respuesta con el objeto.</returns>
        public async Task<T> PostAsyncV3<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            return (T)await PostAsync<T, S>(urlServicio, token, content, TypeService.NoResponse, baseEndpoint);
        }

        /// <summary>
        /// Método para hacer una petición delete a un servicio.
        /// </summary>
        /// <typeparam name="T">Tipo del objeto de la respuesta.</typeparam>
        /// <typeparam name="S">Tipo del objeto a enviar.</typeparam>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="content">Objeto a enviar.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve si se ha borrado.</returns>
        public async Task<bool> DeleteAsyncV2<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            // The V2 delete goes through AfterRequestDelete, which returns a boxed bool whatever T
            // is; T only types the envelope that is read.
            return (bool)await DeleteAsync<T, S>(urlServicio, token, content, TypeService.Response, baseEndpoint);
        }

        /// <summary>
        /// Método para hacer una petición delete a un servicio.
        /// </summary>
        /// <typeparam name="T">Tipo del objeto de la respuesta.</typeparam>
        /// <typeparam name="S">Tipo del objeto a enviar.</typeparam>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="content">Objeto a enviar.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve si se ha borrado.</returns>
        public async Task<bool> DeleteAsyncV3<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            // The same rule applies here: AfterRequestDelete returns a bool whatever T is.
            return (bool)await DeleteAsync<T, S>(urlServicio, token, content, TypeService.NoResponse, baseEndpoint);
        }

        /// <summary>
        /// Método para hacer una petición delete a un servicio.
        /// </summary>
        /// <typeparam name="T">Tipo del objeto a devolver.</typeparam>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="parameters">Diccionario con los parámetros que se envían en la petición. Se pondrán en la ruta de la petición.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve una respuesta con el objeto.</returns>
        public async Task<T> DeleteAsyncV3<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            return (T)await DeleteAsync<T>(urlServicio, token, parameters, TypeService.NoResponse, baseEndpoint);
        }

        /// <summary>
        /// Método para hacer una petición delete a un servicio.
        /// </summary>
        /// <param name="urlServicio">Ruta del servicio.</param>
        /// <param name="parameters">Diccionario con los parámetros que se envían en la petición. Se pondrán en la ruta de la petición.</param>
        /// <param name="token">Token de acceso a los servicios.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve una respuesta con el objeto.</returns>
        public async Task<bool> DeleteAsyncV3(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            // NoResponse reads the body as JSON; an empty body reads as null, and after a success
            // status that is a delete done.
            return (bool)(await DeleteAsync<bool?>(urlServicio, token, parameters, TypeService.NoResponse, baseEndpoint) ?? true);
        }

        /// <summary>
        /// Método para obtener una respuesta para llamadas de tipo de respuesta Response
        /// </summary>
        /// <typeparam name="T">Tipo de la respuesta</typeparam>
        /// <param name="urlServicio">Texto de la url del servicio a invocar</param>
        /// <param name="token">Texto de token a usar</param>
        /// <param name="parameters">Parámetros a usar</param>
        /// <param name="tipo">El tipo de servicio segun la respuesta que devuelva.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        private async Task<object> GetAsync<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, TypeService tipo = TypeService.NoResponse, string baseEndpoint = null)
        {
            // Token, RequestUri and the default headers are shared state on the instance, so two
            // calls running at once on the same ApiClient can send each other's URI or token.
            Token = token;
            BeforeRequest<IDictionary<string, string>>(urlServicio, parameters, baseEndpoint);
            // Only HttpRequestException is retried, with 3 extra attempts 2 seconds apart, so one
            // call makes at most 4 requests. A timeout surfaces as TaskCanceledException, and an
            // error status code does not throw here, so neither is retried.
            ResponseMessage = await _retryPolicy.ExecuteAsync(async () =>
            {
                // ResponseHeadersRead returns once the headers arrive, and AfterRequest then reads
                // the body outside the retry policy and outside the Timeout on HttpClient.
                return await _httpClient.GetAsync(RequestUri, HttpCompletionOption.ResponseHeadersRead);
            });

            return await AfterRequest<T>(tipo);
        }

        /// <summary>
        /// Método para obtener una respuesta para llamadas de tipo de respuesta Response
        /// </summary>
        /// <typeparam name="T">Tipo de la respuesta</typeparam>
        /// <typeparam name="S">Tipo del parámetro de la respuesta</typeparam>
        /// <param name="urlServicio">Texto de la url del servicio a invocar</param>
        /// <param name="token">Texto de token a usar</param>
        /// <param name="content">Parámetros a usar</param>
        /// <param name="tipo">El tipo de servicio segun la respuesta que devuelva.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        private async Task<object> PostAsync<T, S>(string urlServicio, string token, S content = default(S), TypeService tipo = TypeService.NoResponse, string baseEndpoint = null)
        {
            Token = token;
            BeforeRequest<S>(urlServicio, content, baseEndpoint);
            // CreateHttpContent runs inside the retried delegate so every attempt gets a new
            // content object to send.
            ResponseMessage = await _retryPolicy.ExecuteAsync(async () =>
            {
                return await _httpClient.PostAsync(RequestUri, CreateHttpContent(content));
            });

            return await AfterRequest<T>(tipo);
        }

        /// <summary>
        /// Método para obtener una respuesta para llamadas de tipo de respuesta Response
        /// </summary>
        /// <typeparam name="T">Tipo de la respuesta</typeparam>
        /// <typeparam name="S">Tipo del parámetro de la respuesta</typeparam>
        /// <param name="urlServicio">Texto de la url del servicio a invocar</param>
        /// <param name="token">Texto de token a usar</param>
        /// <param name="content">Parámetros a usar</param>
        /// <param name="tipo">El tipo de servicio segun la respuesta que devuelva.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        private async Task<object> DeleteAsync<T, S>(string urlServicio, string token, S content = default(S), TypeService tipo = TypeService.NoResponse, string baseEndpoint = null)
        {
            Token = token;
            BeforeRequest<S>(urlServicio, content, baseEndpoint);
            ResponseMessage = await _retryPolicy.ExecuteAsync(async () =>
            {
                // The content, when given, goes as the body, as in PostAsync; BeforeRequest also adds
                // it to the query when S is IDictionary<string, string>.
                return await _httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Delete, RequestUri) { Content = content == null ? null : CreateHttpContent(content) });
            });

            return await AfterRequestDelete<T>(tipo);
        }

        /// <summary>
        /// Método para obtener una respuesta para llamadas de tipo de respuesta Response
        /// </summary>
        /// <typeparam name="T">Tipo de la respuesta</typeparam>
        /// <param name="urlServicio">Texto de la url del servicio a invocar</param>
        /// <param name="token">Texto de token a usar</param>
        /// <param name="parameters">Parámetros a usar</param>
        /// <param name="tipo">El tipo de servicio segun la respuesta que devuelva.</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns></returns>
        private async Task<object> DeleteAsync<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, TypeService tipo = TypeService.NoResponse, string baseEndpoint = null)
        {
            Token = token;
            BeforeRequest<IDictionary<string, string>>(urlServicio, parameters, baseEndpoint);
            ResponseMessage = await _retryPolicy.ExecuteAsync(async () =>
            {
                return await _httpClient.DeleteAsync(RequestUri);
            });

            return await AfterRequest<T>(tipo);
        }

        /// <summary>
        /// Función para crear el uri de la petición a partir del array con los parámetros.
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="parameters">Array con los parámetros</param>
        /// <param name="urlServicio">Ruta relativa del servicio, se le añadirá al inicio el bd EndPoint</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        /// <returns>Devuelve el uri con los parámetros codificados.</returns>
        private Uri CreateRequestUri<S>(S parameters, string urlServicio, string baseEndpoint = null)
        {
            var uriBuilder = new UriBuilder(new Uri((baseEndpoint == null ? BaseEndpoint : baseEndpoint) + urlServicio));

            // Anything other than IDictionary<string, string> becomes null here, so POST and
            // DELETE bodies never end up in the query string.
            var dictionaryParameters = parameters as IDictionary<string, string>;
            // The query already in urlServicio is kept, and the dictionary's parameters are added
            // to it.
            uriBuilder.Query = CreateQueryString(dictionaryParameters, uriBuilder.Query);

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Método para crear el string de parámetros de la url a partir de un diccionario con los parámetros.
        /// </summary>
        /// <param name="param">Diccionario con los parámetros</param>
        /// <param name="query">Parámetros que ya lleva la url del servicio</param>
        /// <returns></returns>
        private string CreateQueryString(IDictionary<string, string> param, string query)
        {
            if (param == null)
            {
                return query.TrimStart('?');
            }

            // ParseQueryString returns a collection with the query's parameters whose ToString
            // URL-encodes keys and values, for example "a b" becomes "a+b".
            var queryString = HttpUtility.ParseQueryString(query);

            foreach (string key in param.Keys)
            {
                // Assigning by indexer overwrites any earlier value, so each key shows up once in
                // the query.
                queryString[key] = param[key];
            }

            return queryString.ToString();
        }

        /// <summary>
        /// Método para crear el content a enviar por post o delete.
        /// </summary>
        /// <typeparam name="S">Tipo de objeto que enviaremos.</typeparam>
        /// <param name="content">Objeto que enviaremos en la petición.</param>
        /// <returns></returns>
        private HttpContent CreateHttpContent<S>(S content)
        {
            // Dates are written as "\/Date(ticks)\/". ReferenceLoopHandling.Ignore drops
            // back-references instead of throwing on cyclic object graphs.
            return new StringContent(JsonConvert.SerializeObject(content, MicrosoftDateFormatSettings), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Serializador de fechas en formato microsoft
        /// </summary>
        private static JsonSerializerSettings MicrosoftDateFormatSettings
        {
            get
            {
                // A new settings instance is built on every read, so changing the returned object
                // does not affect later serializations.
                return new JsonSerializerSettings
                {
                    DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };
            }
        }

        #region Métodos de ayuda

        /// <summary>
        /// Método a ejecutar antes de realizar una petición
        /// </summary>
        /// <typeparam name="S">Tipo de objeto que enviaremos.</typeparam>
        /// <param name="urlServicio">Ruta relativa donde se encuentra el servicio que se invocará.</param>
        /// <param name="parameters">Parámetros de la petición</param>
        /// <param name="baseEndpoint">Bd Endpoint base</param>
        private void BeforeRequest<S>(string urlServicio, S parameters = default(S), string baseEndpoint = null)
        {
            RequestUri = CreateRequestUri<S>(parameters, urlServicio, baseEndpoint);
            AddHeaders();
        }

        /// <summary>
        /// Método a realizar después de realizar la petición cuando la respuesta es de tipo Response
        /// </summary>
        /// <typeparam name="T">Tipo futuro que devolverá la respuesta</typeparam>
        /// <param name="tipo">Tipo de servicio</param>
        /// <returns></returns>
        public async Task<object> AfterRequestDelete<T>(TypeService tipo)
        {
            var responseObject = false;
            // A non-success status throws HttpRequestException from here, outside the retry
            // policy, so these methods never return false for an HTTP error.
            ResponseMessage.EnsureSuccessStatusCode();

            // Deserializar objeto respuesta
            if (tipo == TypeService.Response)
            {
                var objetoResult = JsonConvert.DeserializeObject<Response<T>>(await ResponseMessage.Content.ReadAsStringAsync());
                // The response body is not used beyond the success flag; an empty body
                // deserializes to null, and after a success status that is a delete done.
                if (objetoResult == null || objetoResult.success)
                    responseObject = true;
            }

            // By this point EnsureSuccessStatusCode has already passed, so this branch always
            // yields true.
            if (tipo == TypeService.NoResponse)
            {
                if (ResponseMessage.IsSuccessStatusCode)
                    responseObject = true;
            }

            return responseObject;
        }

        /// <summary>
        /// Método a realizar después de realizar la petición cuando la respuesta es de tipo Response
        /// </summary>
        /// <typeparam name="T">Tipo futuro que devolverá la respuesta</typeparam>
        /// <param name="tipo">Tipo de servicio</param>
        /// <returns></returns>
        public async Task<object> AfterRequest<T>(TypeService tipo)
        {
            // A non-success status throws here, before the body is read, and this throw is not
            // retried.
            ResponseMessage.EnsureSuccessStatusCode();
            var originalJson = await ResponseMessage.Content.ReadAsStringAsync();
            object responseObject = null;

            // A Response envelope is read once more, ignoring nulls and missing members, if the
            // first attempt fails.
            try
            {
                // Deserializar objeto respuesta
                if (tipo == TypeService.Response)
                {
                    responseObject = JsonConvert.DeserializeObject<Response<T>>(originalJson);
                }

                if (tipo == TypeService.NoResponse)
                {
                    responseObject = JsonConvert.DeserializeObject<T>(originalJson);
                }
            }
            catch (Exception)
            {
                JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                if (tipo == TypeService.Response)
                {
                    // MissingMemberHandling.Ignore is the Json.NET default, so the real difference
                    // from the first attempt is that JSON nulls are skipped and the members keep
                    // their default values.
                    responseObject = JsonConvert.DeserializeObject<Response<T>>(originalJson, jsonSerializerSettings);
                }
                if (tipo == TypeService.NoResponse)
                {
                    // The NoResponse fallback uses the same default settings as the first attempt,
                    // so it throws the same error again.
                    responseObject = JsonConvert.DeserializeObject<T>(originalJson);
                }
            }

            return responseObject;
        }

        /// <summary>
        /// Método para añadir el token de seguridad a las cabeceras de las peticiones
        /// </summary>
        private void AddHeaders()
        {
            try
            {
                // An empty or null token leaves DefaultRequestHeaders untouched, so the previous
                // token stays in place rather than being cleared.
                if (!string.IsNullOrEmpty(Token))
                {
                    // Remove before Add because Add appends a second value when the header already
                    // exists, which would send both the old and the new token.
                    _httpClient.DefaultRequestHeaders.Remove(AUTHTOKEN_HEADER);
                    _httpClient.DefaultRequestHeaders.Add(AUTHTOKEN_HEADER, Token);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Método para comprobar que un servicio está levantado.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ComprobarConexion()
        {
            // Obtenemos resultado de la conexión
            return await GetAsyncV3<bool>("/api/v3/conexion/", string.Empty);
        }
        #endregion
    }
}
