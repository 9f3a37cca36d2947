using Rendara.XamarinLogBase;
using Rendara.XamarinServiciosWeb;
using Rendara.XamarinServiciosWebBase;
using Rendara.XamarinServiciosWebExtensionBase;
using Rendara.XamarinViewModelsBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Rendara.XamarinServiciosWebExtension
{
    public class BaseWebService : IBaseWebService
    {
        protected ILogManager Log;
        /// <summary>
        /// This is shared by every BaseWebService instance, so setting it in one subclass changes
        /// it for all that have not yet built their client.
        /// </summary>
        protected static string ApiUri;
        /// <summary>
        /// ApiUri is static and read only when Value is first touched, so it must be set before the
        /// first use of Instance; later changes do not reach a client already built.
        /// ExecutionAndPublication lets only one thread run the factory.
        /// </summary>
        readonly Lazy<ApiClient> _restClient = new Lazy<ApiClient>(() =>
        {
            return new ApiClient(ApiUri, 4);
        }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);//Instanciar lazy

        public BaseWebService()
        {
            // Log may resolve to null; the Exec methods check it, but the GetServiceBase catch
            // blocks and EnvioEmail call it directly.
            this.Log = Locator.Instance.Resolve<ILogManager>();
        }

        /// <summary>
        ///Permite obtener el token
        /// </summary>
        public virtual string GetToken() => string.Empty;

        public ApiClient Instance => _restClient.Value;

        #region Metodos Optenen entidades V2
        public async Task<List<Object>> ExecServiceBaseV2<Object>(Func<Task<IResponse<List<Object>>>> instance)
        {
            IResponse<List<Object>> response = new Response<List<Object>>();

            // When the device is offline or the server check fails, the call is skipped and that
            // is thrown as a failure, as a server error is.
            if (await ComprobarConexion()) //Comprobar si hay conexion en el dispositivo
            { //Si es true
                response = await instance(); //Obtener la respuesta del servidor
                if (!response.success) //Comprobar si la respuesta del servidor es correcta.
                {
                    if (this.Log != null)
                    {
                        try
                        {
                            // The log call sits in its own try so that a logging failure never
                            // replaces the server error thrown below.
                            var data = $"Method = {instance?.Method?.Name} \n Code = {response.code} \n Message = {response.message}";
                            this.Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "ExecServiceBase", data);
                        }
                        catch (Exception) { }
                    }
                    throw new Exception(response.message);
                }
            }
            else
                throw new Exception("Sin conexion"); //Sin conexion con el servidor

            return response.response; //Retornar el objetos
        }

        public async Task<Object> ExecServiceBaseV2<Object>(Func<Task<IResponse<Object>>> instance)
        {
            IResponse<Object> respuesta = new Response<Object>();

            if (await ComprobarConexion()) //Comprobar si hay conexion en el dispositivo
            {
                respuesta = await instance(); //Obtener la respuesta del servidor
                if (!respuesta.success) //Comprobar si la respuesta del servidor es correcta.
                {
                    if (this.Log != null)
                    {
                        try
                        {
                            var detalle = $"Method = {instance?.Method?.Name} \n Code = {respuesta.code} \n Message = {respuesta.message}";
                            this.Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "GetServiceBaseV2", detalle);
                        }
                        catch (Exception) { }
                    }
                    throw new Exception(respuesta.message);
                }
            }
            else
                throw new Exception("Sin conexion"); //Sin conexion con el servidor

            return respuesta.response; //Retornar el objeto
        }

        /// <summary>
        /// Obtiene una respuesta del server servicio web v2 Objetos Tipados
        /// </summary>
        /// <typeparam name="Object">Objeto a procesar</typeparam>
        /// <param name="instance">Instacia del cliete servicio web</param>
        /// <param name="thrwoException">Si FALSE devulve un null , Si TRUE saca una excepcion</param>
        /// <returns>List<Object> - Si Ocurre un erro devulve un NULL (Null = false )</returns>
        public async Task<List<Object>> GetServiceBaseV2<Object>(Func<Task<IResponse<List<Object>>>> instance, bool thrwoException = false)
        {
            try
            {
                return await ExecServiceBaseV2(() => instance());
            }
            catch (Exception ex)
            {
                // With thrwoException true, a new Exception carrying only the message is thrown,
                // so the original type and stack trace are lost to the caller.
                this.Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV2 - Method = {instance?.Method?.Name} ", ex);
                // Si thrwoException == true -> lanza la instancia a la capa estatus
                if (thrwoException)
                {
                    throw new Exception(ex.Message);
                }
                // Si thrwoException == false -> Retorna un null
                return null;
            }

        }

        /// <summary>
        /// Obtiene una respuesta del server servicio web v2 Objetos Tipados
        /// </summary>
        /// <typeparam name="Object">Objeto a procesar</typeparam>
        /// <param name="instance">Instacia del cliete servicio web</param>
        /// <param name="thrwoException">Si FALSE devulve un null , Si TRUE saca una excepcion</param>
        /// <returns>Object - Si Ocurre un erro devulve un NULL (Null = false )</returns>
        public async Task<Object> GetServiceBaseV2<Object>(Func<Task<IResponse<Object>>> instance, bool thrwoException = false)
        {
            try
            {
                return await ExecServiceBaseV2(() => instance());
            }
            catch (Exception ex)
            {
                this.Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV2 - Method = {instance?.Method?.Name} ", ex);
                // Si thrwoException == true -> lanza la instancia a la capa estatus
                if (thrwoException)
                {
                    throw new Exception(ex.Message);
                }
                // Si thrwoException == false -> Retorna un null
                return default(Object);
            }

        }
        #endregion
        #region Metodos Optenen entidades V3
        public async Task<List<Object>> ExecServiceBaseV3<Object>(Func<Task<List<Object>>> instance)
        {
            List<Object> responseSW = null;
            // When there is no connection, the service call never runs and that is thrown as a
            // failure, so GetServiceBaseV3 returns null or throws, as for a failed call.
            if (await ComprobarConexion()) //Comprobar si hay conexion en el dispositivo
            {
                responseSW = await instance(); //Obtener la respuesta del server
                if (responseSW == null) // Comprobar que no sea igual a null
                {

                    if (this.Log != null)
                    {
                        try
                        {
                            this.Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "ExecServiceBaseV3", $"Message = {instance?.Method?.Name}");
                        }
                        catch (Exception) { }
                    }
                    // The exception message is the full name of the type that declares the
                    // delegate's method, not a server message, so GetServiceBaseV3 logs and
                    // rethrows that type name.
                    throw new Exception(instance?.Method?.ReflectedType?.FullName);
                }
            }
            else
                throw new Exception("Sin conexion"); //Sin conexion con el servidor
            return responseSW; //Retornar el objetos
        }

        public async Task<Object> ExecServiceBaseV3<Object>(Func<Task<Object>> instance)
        {
            Object responseSW = default(Object);

            // When offline the server is not called and that is thrown as a failure.
            if (await ComprobarConexion()) //Comprobar si hay conexion en el dispositivo
            {
                responseSW = await instance(); //Obtener la respuesta del server
                // For a value type this check is never true, so a bool result of false from the
                // server passes through unlogged instead of being treated as a failure.
                if (responseSW is null) // Comprobar que no sea igual a null
                {

                    if (this.Log != null)
                    {
                        try
                        {
                            this.Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "GetServiceBaseV3", $"Message = {instance?.Method?.Name}");
                        }
                        catch (Exception) { }
                    }
                    throw new Exception(instance?.Method?.ReflectedType?.FullName);
                }
            }
            else
                throw new Exception("Sin conexion"); //Sin conexion con el servidor

            return responseSW; //Retornar el objetos
        }

        /// <summary>
        /// Obtiene una respuesta del server servicio web v3 Objetos Tipados
        /// </summary>
        /// <typeparam name="Object">Objeto a procesar</typeparam>
        /// <param name="instance">Instacia del cliete servicio web</param>
        /// <param name="thrwoException">Si FALSE devulve un null , Si TRUE saca una excepcion</param>
        /// <returns>List<Object> - Si Ocurre un erro devulve un NULL (Null = false )</returns>
        public async Task<List<Object>> GetServiceBaseV3<Object>(Func<Task<List<Object>>> instance, bool thrwoException = false)
        {

            try
            {
                return await ExecServiceBaseV3(() => instance());
            }
            catch (Exception ex)
            {
                this.Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV3 - Method = {instance?.Method?.Name} ", ex);
                // Si thrwoException == true -> lanza la instancia a la capa estatus
                if (thrwoException)
                {
                    throw new Exception(ex.Message);
                }
                // Si thrwoException == false -> Retorna un null
                return null;
            }

        }

        /// <summary>
        /// Obtiene una respuesta del server servicio web v3 Objetos Tipados
        /// </summary>
        /// <typeparam name="Object">Objeto a procesar</typeparam>
        /// <param name="instance">Instacia del cliete servicio web</param>
        /// <param name="thrwoException">Si FALSE devulve un null , Si TRUE saca una excepcion</param>
        /// <returns>Object - Si Ocurre un erro devulve un NULL (Null = false )</returns>
        public async Task<Object> GetServiceBaseV3<Object>(Func<Task<Object>> instance, bool thrwoException = false)
        {
            try
            {
                return await ExecServiceBaseV3(() => instance());
            }
            catch (Exception ex)
            {
                this.Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV3 - Method = {instance?.Method?.Name} ", ex);
                // Si thrwoException == true -> lanza la instancia a la capa estatus
                if (thrwoException)
                {
                    throw new Exception(ex.Message);
                }
                // Si thrwoException == false -> Retorna un null
                return default(Object);
            }
        }

        #endregion
        /// <summary>
        /// Metodo para obtener todos los registos
        /// </summary>
        /// <param name="url">Direccion Servcio web</param>
        /// <param name="tipo">Tipo de servicio web</param>
        /// <returns>Object</returns>
        public async Task<object> GetAllEntities(string url, TypeService tipo = TypeService.Tipo3)
        {
            // Only Tipo2 and Tipo3 are handled; any other TypeService value returns null without a
            // call. Errors are swallowed because thrwoException is false, so null also means
            // failure.
            if (tipo == TypeService.Tipo2)
                return await GetServiceBaseV2<object>(() => Instance.GetAllEntitiesV2(url, this.GetToken()), false);
            if (tipo == TypeService.Tipo3)
                return await GetServiceBaseV3<object>(() => Instance.GetAllEntitiesV3(url, this.GetToken()), false);
            return null;
        }

        /// <summary>
        /// Metodo para obtener todos los registos
        /// </summary>
        /// <param name="url">Direccion Servcio web</param>
        /// <returns>Object</returns>
        public async Task<object> PostAllEntities(string url, TypeService tipo = TypeService.Tipo3)
        {
            if (tipo == TypeService.Tipo2)
                return await GetServiceBaseV2<object>(() => Instance.PostAllEntitiesV2(url, this.GetToken()), false);
            if (tipo == TypeService.Tipo3)
                return await GetServiceBaseV3<object>(() => Instance.PostAllEntitiesV3(url, this.GetToken()), false);
            return null;
        }

        /// <summary>
        /// Metodo para guardar un registro
        /// </summary>
        /// <param name="url">Direccion Servcio web</param>
        /// <returns>Object</returns>
        public async Task<object> PostEntity(string url, object item, TypeService tipo = TypeService.Tipo3)
        {
            if (tipo == TypeService.Tipo2)
                return await GetServiceBaseV2<object>(() => Instance.PostAsyncV2<object, object>(url, GetToken(), item), false);
            if (tipo == TypeService.Tipo3)
                return await GetServiceBaseV3<object>(() => Instance.PostAsyncV3<object, object>(url, GetToken(), item), false);
            return null;
        }

        /// <summary>
        /// Metodo envio Email
        /// </summary>
        public async Task<bool> EnvioEmail(string uri, string token, object message)
        {
            try
            {
                // A message that is not a JObject, such as a model or a dictionary, is turned into
                // one.
                var jsonMessage = message as JObject ?? JObject.FromObject(message);
                // The token is taken from the argument, not from GetToken, so a subclass override
                // of GetToken does not apply to e-mail.
                return await ExecServiceBaseV3(() => Instance.PostAsyncV3<bool, JObject>(uri, token, jsonMessage));
            }
            catch (Exception ex)
            {
                this.Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "EnvioEmail", ex.Message);
                // Any failure, including a failed connection check, gives false.
                return false;
            }

        }

        #region Metodos Adicional
        /// <summary>
        /// Metodo que comprueba la conexion con el servidor
        /// </summary>
        /// <returns>Indica si hay o no comexion</returns>
        public async Task<bool> ComprobarConexion()
        {
            bool connected = false;
            try
            {
                // The server is asked only when the platform reports full internet access;
                // limited, local or unknown access returns false without a request.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    var resultado = await Instance.ComprobarConexion();
                    if (resultado)
                    {
                        connected = true;
                    }
                    else
                    {
                        if (this.Log != null)
                        {
                            try
                            {
                                // resultado is always false on this path, so the logged message
                                // carries no further detail.
                                this.Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "ComprobarConexion", $"Message = {resultado.ToString()}");
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return connected;
        }
        #endregion
    }
}
