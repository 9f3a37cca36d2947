using Rendara.StandardLoginServiceBase;
using Rendara.XamarinLogBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using Newtonsoft.Json;
using BravoVia.Helpers;
using Rendara.XamarinServiciosWebExtension;
using Rendara.XamarinServiciosWebBase;
using BravoVia.Model;
using System;
using System.Threading.Tasks;
using BravoVia.Model.Enumerados;
using BravoVia.Services.ApiRestServicesCore;
using System.Collections.Generic;
using Task = System.Threading.Tasks.Task;
using BravoVia.Model.EntidadesQuatera.Almacen.Almacen;
using BravoVia.Model.EntidadesQuatera.Areas;
using BravoVia.Model.EntidadesXamarin.DispositivoLocal;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.Escandallos;
using BravoVia.Model.Operaciones;
using BravoVia.Model.EntidadesQuatera.ERP;
using BravoVia.Model.EntidadesQuatera.ERP.Productos;
using BravoVia.Model.EntidadesQuatera.Productos;
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.Model.EntidadesXamarin.Operaciones;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;

namespace BravoVia.Services.WebService
{
    public class WebService : BaseWebService, IWebService
    {
        /// <inheritdoc/>
        public async Task<IEnumerable<AlmacenEntity>> GetAllAlmacenes()
        {
            return await GetServiceBaseV3<IEnumerable<AlmacenEntity>>(() => Instance.GetAllAlmacenes());
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<AreasEntity>> GetAllLocalizaciones()
        {
            return await GetServiceBaseV3<IEnumerable<AreasEntity>>(() => Instance.GetAllLocalizaciones());
        }

        /// <inheritdoc/>
        public async Task<AreasEntity> GetLocalizacionesById(int id)
        {
            return await GetServiceBaseV3<AreasEntity>(() => Instance.GetLocalizacionesById(id));
        }

        public async Task<IEnumerable<EnvasesEntity>> GetEnvasesBySeccion(int id)
        {
            return await GetServiceBaseV3<IEnumerable<EnvasesEntity>>(() => Instance.GetEnvasesBySeccion(id));
        }

        public async Task<LocalizacionesEntity> GetLocalizacionBySeccion(int idSeccion)
        {
            return await GetServiceBaseV3<LocalizacionesEntity>(() => Instance.GetLocalizacionBySeccion(idSeccion));
        }

        Lazy<ApiRest> _restClient = new Lazy<ApiRest>(() => new ApiRest(BaseWebService.ApiUri), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        public WebService()
        {
            GetUrlServer();
        }

        public override string GetToken()
        {
            return GlobalValues.Token;
        }

        public ApiRest Instance
        {
            get
            {
                return _restClient.Value;
            }
        }

        private static void GetUrlServer()
        {
            switch (GlobalValues.EntornoSuscripcion)
            {
                case EntornosEnum.Produccion:
                    BaseWebService.ApiUri = "https://api-produccion.example";
                    break;
                case EntornosEnum.Beta:
                    BaseWebService.ApiUri = "https://api-beta.example";
                    break;
                case EntornosEnum.Ensayo:
                    BaseWebService.ApiUri = "https://api-ensayo.example/";
                    break;
                case EntornosEnum.Desarrollo:
                    BaseWebService.ApiUri = "https://api-desarrollo.example/";
                    break;
                default:
                    BaseWebService.ApiUri = "https://api-produccion.example";
                    break;
            }
            // Setting: BRAVOVIA_API_URL points the app at another server, whatever the environment.
            BaseWebService.ApiUri = Environment.GetEnvironmentVariable("BRAVOVIA_API_URL") ?? BaseWebService.ApiUri;
        }

        protected void CrearNuevoRestClient()
        {
            _restClient = null;
            GetUrlServer();
            _restClient = new Lazy<ApiRest>(() => new ApiRest(BaseWebService.ApiUri), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public async Task<DispositivoLocal> SaveDispositivoLocal(DispositivoLocal dispositivoLocal)
        {
            return await GetServiceBaseV2<DispositivoLocal>(() => Instance.SaveDispositivoLocal(dispositivoLocal));
        }
        public async Task<FichaEnvaseEntity> GetFichaEnvase(int id)
        {
            return await GetServiceBaseV3<FichaEnvaseEntity>(() => Instance.GetFichaEnvase(id));
        }

        /// <inheritdoc/>
        public async Task<EnvasesEntity> GetEnvase(int id)
        {
            return await GetServiceBaseV3<EnvasesEntity>(() => Instance.GetEnvase(id));
        }

        public async Task<string> GetLote(string codProducto, string codEnvase)
        {
            return await GetServiceBaseV3<string>(() => Instance.GetLote(codProducto, codEnvase));
        }

        public async Task<IEnumerable<EnvasesEntity>> GetBuscadorEnvases(string searchText, int numeroItems)
        {
            return await GetServiceBaseV3<IEnumerable<EnvasesEntity>>(() => Instance.GetBuscadorEnvases(searchText, numeroItems));
        }

        public async Task<IEnumerable<EscandalloEntity>> GetAllEscandallo()
        {
            return await GetServiceBaseV3<IEnumerable<EscandalloEntity>>(() => Instance.GetAllEscandallo());
        }

        public async Task<EscandalloEntity> GetEscandallo(int id)
        {
            return await GetServiceBaseV3<EscandalloEntity>(() => Instance.GetEscandallo(id));
        }

        public async Task<IEnumerable<OperacionesXEntity>> GetOperacionesById(int id, string ultimoValorPagina, string ultimoIdPagina)
        {
            return await GetServiceBaseV3<IEnumerable<OperacionesXEntity>>(() => Instance.GetOperacionesById(id, ultimoValorPagina, ultimoIdPagina));
        }

        public async Task<IEnumerable<OperacionesXEntity>> GetFilteredOperations(int numItems, string recurso, DateTime fechaSeleccion, int estadoOperacion)
        {
            return await GetServiceBaseV3<IEnumerable<OperacionesXEntity>>
                (() => Instance.GetFilteredOperations(numItems, recurso, fechaSeleccion, estadoOperacion));
        }

        public async Task<IEnumerable<OperacionEntity>> GetFilteredOperations(int numItems, int idResponsable, DateTime fechaSeleccionInicio,
            DateTime fechaSeleccionFin, int estadoOperacion)
        {
            return await GetServiceBaseV3<IEnumerable<OperacionEntity>>
                (() => Instance.GetFilteredOperations(numItems, idResponsable, fechaSeleccionInicio, fechaSeleccionFin, estadoOperacion));
        }

        public async Task<IEnumerable<OperacionesEnvaseVentaXEntity>> GetEnvaseVenta(string searchText, string ultimoValorPagina, string ultimoIdPagina)
        {
            return await GetServiceBaseV3<IEnumerable<OperacionesEnvaseVentaXEntity>>(() => Instance.GetEnvaseVenta(searchText, ultimoValorPagina, ultimoIdPagina));
        }

        public async Task<IEnumerable<OperacionesCompraXEntity>> GetCompraEnvase(string searchText, string ultimoValorPagina, string ultimoIdPagina)
        {
            return await GetServiceBaseV3<IEnumerable<OperacionesCompraXEntity>>(() => Instance.GetCompraEnvase(searchText, ultimoValorPagina, ultimoIdPagina));
        }

        public async Task<IEnumerable<OperacionesCompraXEntity>> GetCompraEnvaseById(int id, string ultimoValorPagina, string ultimoIdPagina)
        {
            return await GetServiceBaseV3<IEnumerable<OperacionesCompraXEntity>>(() => Instance.GetCompraEnvaseById(id, ultimoValorPagina, ultimoIdPagina));
        }

        public async Task<IEnumerable<OperacionesEnvaseVentaXEntity>> GetEnvaseVentaById(int id, string ultimoValorPagina, string ultimoIdPagina)
        {
            return await GetServiceBaseV3<IEnumerable<OperacionesEnvaseVentaXEntity>>(() => Instance.GetEnvaseVentaById(id, ultimoValorPagina, ultimoIdPagina));
        }

        public async Task<OperacionEntity> GetOperacionEntity(int id)
        {
            return await GetServiceBaseV3<OperacionEntity>(() => Instance.GetOperacionEntity(id));
        }

        public async Task<OperacionEntity> SaveOperacion(OperacionEntity operacion)
        {
            return await GetServiceBaseV3<OperacionEntity>(() => Instance.SaveOperacion(operacion));
        }

        public async Task<List<int>> GetNextOperaciones(OperacionEntity operacion)
        {
            return await GetServiceBaseV3<List<int>>(() => Instance.GetNextOperaciones(operacion));
        }

        public async Task<IEnumerable<PersonaEntity>> GetAllPersonas()
        {
            return await GetServiceBaseV3<IEnumerable<PersonaEntity>>(() => Instance.GetAllPersonas());
        }

        public async Task<IEnumerable<ProductoServicioEntity>> GetAllProductos(int numItems, string param, int? idAlmacen)
        {
            return await GetServiceBaseV3<IEnumerable<ProductoServicioEntity>>(() => Instance.GetAllProductos(numItems, param, idAlmacen));
        }

        public async Task<ProductoServicioEntity> GetProducto(int idProducto)
        {
            return await GetServiceBaseV3<ProductoServicioEntity>(() => Instance.GetProducto(idProducto));
        }

        public async Task<IEnumerable<ProductoAgricolaEntity>> GetBuscadorProductos(int numItems, string param)
        {
            return await GetServiceBaseV3<IEnumerable<ProductoAgricolaEntity>>
                (() => Instance.GetBuscadorProductos(numItems, param));
        }

        public async Task<IEnumerable<RecursoEntity>> GetBuscadorRecursos(string searchText, int numItems)
        {
            return await GetServiceBaseV3<IEnumerable<RecursoEntity>>
                (() => Instance.GetBuscadorRecursos(searchText, numItems));
        }

        public async Task<RecursoEntity> GetPersona()
        {
            return await GetServiceBaseV3<RecursoEntity>
                (() => Instance.GetPersona());
        }

        public async Task<IEnumerable<RecursoEntity>> GetAllRecursos()
        {
            return await GetServiceBaseV3<IEnumerable<RecursoEntity>>
                (() => Instance.GetAllRecursos());
        }

        public async Task<RecursoEntity> GetRecurso(int id)
        {
            return await GetServiceBaseV3<RecursoEntity>
                (() => Instance.GetRecurso(id));
        }

        /// <inheritdoc/>
        public new async Task<bool> ValidateCredenciales(Credenciales credenciales)
        {
            try
            {
                CrearNuevoRestClient();
                var loginResponse = await Instance.Login(credenciales);
                if (!loginResponse.success)
                {
                    if (Log != null)
                    {
                        try
                        {
                            Log.WriteLog(Rendara.XamarinLogBase.LevelLog.ERROR, typeof(WebService).ToString(), "ValidateCredenciales", "Message = " + loginResponse.message
                                + "\n Response = " + loginResponse.response);
                        }
                        catch (Exception e)
                        {
#if DEBUG
                            Console.WriteLine(e.ToString());
#endif
                        }
                    }
                    return false;
                }
                else
                {
                    GlobalValues.Token = loginResponse.response;
                    GlobalValues.TokenUsuario = await GetTokenUsuario(GlobalValues.Token);
                    if (GlobalValues.TokenUsuario == null) return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public async Task<TokenUsuario> GetTokenUsuario(string token)
        {
            return await GetServiceBaseV2<TokenUsuario>(() => Instance.GetTokenUsuario(token));
        }

        public async Task<bool> LogOut()
        {
            return await GetServiceBaseV2<bool>(() => Instance.LogOut(GlobalValues.Token));
        }

        public async Task<int> GetEntornoSuscripcion(string nombreSuscripcion)
        {
            return await GetServiceBaseV2(() => Instance.GetEntornoSuscripcion(nombreSuscripcion));
        }

        public async Task<IEnumerable<TipoOperacionEntity>> GetAllTipoOperacion()
        {
            return await GetServiceBaseV3(() => Instance.GetAllTipoOperacion());
        }

        public async Task<TipoOperacionEntity> GetTipoOperacion(int id)
        {
            return await GetServiceBaseV3(() => Instance.GetTipoOperacion(id));
        }
    }
}
