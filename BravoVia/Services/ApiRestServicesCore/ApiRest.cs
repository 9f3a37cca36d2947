/*
 * Wraps the server's REST endpoints for warehouses, areas, containers, products, resources,
 * operations and session handling as typed async calls. Each data method resolves its endpoint
 * with UrlServicio.GetUrlServicio from a TipoUrlServicio value. It packs any arguments into a
 * string-to-string dictionary and passes both, with a token, to the inherited ApiClient GET or
 * POST helpers. Methods built on the V2 helpers return the IResponse wrapper, while those built on
 * V3 helpers return the deserialized value directly. Data calls read GlobalValues.Token at call
 * time, whereas LogOut and GetTokenUsuario send the token they are given.
 */
using Rendara.XamarinDialogService;
using Rendara.XamarinLog;
using Rendara.XamarinNavigationService;
using Rendara.XamarinServiciosWeb;
using Rendara.XamarinServiciosWebBase;
using Rendara.XamarinSqlite;
using BravoVia.Model;
using BravoVia.Model.EntidadesQuatera.ERP;
using BravoVia.Model.EntidadesQuatera.ERP.Productos;
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Model.EntidadesXamarin.DispositivoLocal;
using BravoVia.Model.EntidadesXamarin.Operaciones;
using BravoVia.Model.Operaciones;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Services.ApiRestServicesCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BravoVia.Helpers;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.Areas;
using BravoVia.Model.EntidadesQuatera.Productos;
using BravoVia.Model.EntidadesQuatera.Almacen.Almacen;
using BravoVia.Model.EntidadesQuatera.Escandallos;
using System.Collections;
using Rendara.StandardLoginServiceBase;
using Newtonsoft.Json;

namespace BravoVia.Services.ApiRestServicesCore
{
    /// <summary>
    /// Apart from ActualizarToken and the constructor, each method issues exactly one request
    /// through the base class and awaits it. It holds no state of its own beyond the Token property
    /// it writes.
    /// </summary>
    public class ApiRest : ApiClient
    {
        #region Almacenes
        public async Task<IEnumerable<AlmacenEntity>> GetAllAlmacenes()
        {
            // No query dictionary is passed, so the Almacenes endpoint is called with only the
            // token.
            return await base.GetAsyncV3<IEnumerable<AlmacenEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Almacenes),GlobalValues.Token);
        }
        #endregion Almacenes
        public async Task<IEnumerable<AreasEntity>> GetAllLocalizaciones()
        {
            // Shares the Areas endpoint with GetLocalizacionesById; the absence of an id parameter
            // is the only difference between the two requests.
            return await base.GetAsyncV3<IEnumerable<AreasEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Areas), GlobalValues.Token);
        }
        public async Task<AreasEntity> GetLocalizacionesById(int id)
        {
            // The id is sent as text, for example 12 becomes "12", under the key "id".
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            return await base.GetAsyncV3<AreasEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.Areas), GlobalValues.Token, dic);
        }
        /// <summary>
        /// The base address is handed to ApiClient unchanged; this class adds nothing to
        /// construction.
        /// </summary>
        public ApiRest(string baseEndpoint) : base(baseEndpoint)
        {
        }

        /// <summary>
        /// Unlike the typed methods, the caller supplies the full url, and items come back as plain
        /// objects that the caller must convert.
        /// </summary>
        public async Task<IResponse<List<object>>> GetAllEntitiesV2(string url)
        {
            return await base.GetAsyncV2<List<object>>(url, GlobalValues.Token);
        }

        public async Task<List<object>> GetAllEntitiesV3(string url)
        {
            return await base.GetAsyncV3<List<object>>(url, GlobalValues.Token);
        }

        public async Task<IResponse<List<object>>> PostAllEntitiesV2(string url)
        {
            // The request type is object and no body argument is supplied, so only the url and
            // token go to the V2 POST helper.
            return await base.PostAsyncV2<List<object>, object>(url, GlobalValues.Token);
        }

        public async Task<List<object>> PostAllEntitiesV3(string url)
        {
            // Same request as PostAllEntitiesV2, but the V3 helper returns the list itself instead
            // of an IResponse wrapper.
            return await base.PostAsyncV3<List<object>, object>(url, GlobalValues.Token);
        }

        /// <summary>
        /// Envia los datos del dispositivo local al servidor para registrar la existencia del dispositivo
        /// </summary>
        public async Task<IResponse<DispositivoLocal>> SaveDispositivoLocal(DispositivoLocal dispositivoLocal)
        {
            // The same DispositivoLocal type is used for the request body and the response
            // payload.
            return await base.PostAsyncV2<DispositivoLocal, DispositivoLocal>(UrlServicio.GetUrlServicio(TipoUrlServicio.SaveDipositivoLocal), GlobalValues.Token, dispositivoLocal);
        }

        public async Task<FichaEnvaseEntity> GetFichaEnvase(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            return await base.GetAsyncV3<FichaEnvaseEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.FichaEnvase), GlobalValues.Token, dic);
        }

        public async Task<EnvasesEntity> GetEnvase(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            return await base.GetAsyncV3<EnvasesEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.Envase), GlobalValues.Token, dic);
        }

        public async Task<string> GetLote(string codProducto, string codEnvase)
        {
            // Both codes are sent exactly as given; the server's reply is returned as a raw
            // string.
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                { "codProducto", codProducto },
                { "codEnvase", codEnvase }
            };
            return await base.GetAsyncV3<string>(UrlServicio.GetUrlServicio(TipoUrlServicio.Lote), GlobalValues.Token, dic);
        }
        public async Task<IEnumerable<EnvasesEntity>> GetBuscadorEnvases(string param, int numItems)
        {
            // numItems is converted with ToString, so 20 is sent as "20"; param is passed through
            // unchanged.
            var dic = new Dictionary<string, string>()
            {
                { "numItems", numItems.ToString() },
                { "param", param }
            };
            return await base.GetAsyncV3<IEnumerable<EnvasesEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.BuscarEnvase), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<EscandalloEntity>> GetAllEscandallo()
        {
            return await base.GetAsyncV3<IEnumerable<EscandalloEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Escandallo), GlobalValues.Token);
        }

        public async Task<EscandalloEntity> GetEscandallo(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            return await base.GetAsyncV3<EscandalloEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.Escandallo), GlobalValues.Token, dic);
        }

        /// <summary>
        /// The two paging strings are forwarded untouched, so the caller decides what marks the end
        /// of the previous page.
        /// </summary>
        public async Task<IEnumerable<OperacionesXEntity>> GetOperacionesById(int id, string ultimoValorPagina, string ultimoIdPagina)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() },
                { "ultimoValorPagina", ultimoValorPagina },
                { "ultimoIdPagina", ultimoIdPagina }
                
            };
            return await base.GetAsyncV3<IEnumerable<OperacionesXEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Operaciones), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<OperacionesXEntity>> GetFilteredOperations(int numItems, string recurso, DateTime fechaSeleccion, int estadoOperacion)
        {
            // The date is formatted with DateTime.ToString(), so its text follows the current
            // culture's format.
            var dic = new Dictionary<string, string>()
            {
                { "numItems", numItems.ToString() },
                { "recurso", recurso },
                { "fechaSeleccion", fechaSeleccion.ToString() },
                { "estadoOperacion", estadoOperacion.ToString() }
            };
            // Uses the same OperacionesBuscar endpoint as the five-parameter overload, which sends
            // a different key set and expects OperacionEntity items.
            return await base.GetAsyncV3<IEnumerable<OperacionesXEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.OperacionesBuscar), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<OperacionesEnvaseVentaXEntity>> GetEnvaseVenta(string searchText, string ultimoValorPagina, string ultimoIdPagina)
        {
            var dic = new Dictionary<string, string>()
            {
                { "searchText", searchText },
                { "ultimoValorPagina", ultimoValorPagina },
                { "ultimoIdPagina", ultimoIdPagina }
            };
            return await base.GetAsyncV3<IEnumerable<OperacionesEnvaseVentaXEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Ventas), GlobalValues.Token, dic);
        }

        /// <summary>
        /// Overload keyed by responsible id and a date range instead of a resource name and single
        /// date.
        /// </summary>
        public async Task<IEnumerable<OperacionEntity>> GetFilteredOperations(int numItems, int idResponsable, DateTime fechaSeleccionInicio, DateTime fechaSeleccionFin, int estadoOperacion)
        {
            // Both dates use culture-dependent DateTime.ToString(), and estadoOperacion goes out
            // as its integer value, for example 2 becomes "2".
            var dic = new Dictionary<string, string>()
            {
                { "numItems", numItems.ToString() },
                { "idResponsable", idResponsable.ToString() },
                { "fechaSeleccionInicio", fechaSeleccionInicio.ToString() },
                { "fechaSeleccionFin", fechaSeleccionFin.ToString() },
                { "estadoOperacion", estadoOperacion.ToString() }
            };
            return await base.GetAsyncV3<IEnumerable<OperacionEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.OperacionesBuscar), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<OperacionesCompraXEntity>> GetCompraEnvase(string searchText, string ultimoValorPagina, string ultimoIdPagina)
        {
            var dic = new Dictionary<string, string>()
            {
                { "searchText", searchText },
                { "ultimoValorPagina", ultimoValorPagina },
                { "ultimoIdPagina", ultimoIdPagina }
            };
            return await base.GetAsyncV3<IEnumerable<OperacionesCompraXEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Compras), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<OperacionesEnvaseVentaXEntity>> GetEnvaseVentaById(int id, string ultimoValorPagina, string ultimoIdPagina)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() },
                { "ultimoValorPagina", ultimoValorPagina },
                { "ultimoIdPagina", ultimoIdPagina }
            };
            // Same parameter pattern as GetOperacionesById, sent to the VentaEnvaseById endpoint
            // with sale items as the result type.
            return await base.GetAsyncV3<IEnumerable<OperacionesEnvaseVentaXEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.VentaEnvaseById), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<OperacionesCompraXEntity>> GetCompraEnvaseById(int id, string ultimoValorPagina, string ultimoIdPagina)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() },
                { "ultimoValorPagina", ultimoValorPagina },
                { "ultimoIdPagina", ultimoIdPagina }
            };
            return await base.GetAsyncV3<IEnumerable<OperacionesCompraXEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.CompraEnvaseById), GlobalValues.Token, dic);
        }

        public async Task<OperacionEntity> SaveOperacion(OperacionEntity operacion)
        {
            // RegistroOperacion serves both saving (POST with the entity as body) and reading (GET
            // with an id in GetOperacionEntity); the saved entity comes back as the result.
            return await base.PostAsyncV3<OperacionEntity, OperacionEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.RegistroOperacion), GlobalValues.Token, operacion);
        }

        public async Task<OperacionEntity> GetOperacionEntity(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            // Same endpoint as SaveOperacion, but a GET with an id parameter.
            return await base.GetAsyncV3<OperacionEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.RegistroOperacion), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<EnvasesEntity>> GetEnvasesBySeccion(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            return await base.GetAsyncV3<IEnumerable<EnvasesEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.EnvasesSeccion), GlobalValues.Token, dic);
        }

        public async Task<LocalizacionesEntity> GetLocalizacionBySeccion(int idSeccion)
        {
            var dic = new Dictionary<string, string>()
            {
                { "idSeccion", idSeccion.ToString() }
            };
            return await base.GetAsyncV3<LocalizacionesEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.LocalizacionBySeccion), GlobalValues.Token, dic);
        }

        public async Task<List<int>> GetNextOperaciones(OperacionEntity operacion)
        {
            // The operation is posted as the body and the reply is read as a list of integers.
            return await base.PostAsyncV3<List<int>,OperacionEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetNextOperaciones), GlobalValues.Token, operacion);
        }

        public async Task<IEnumerable<PersonaEntity>> GetAllPersonas()
        {
            return await base.GetAsyncV3<IEnumerable<PersonaEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Personas), GlobalValues.Token);
        }
        /// <summary>
        /// idAlmacen is optional; the key is always sent, empty when no warehouse is given.
        /// </summary>
        public async Task<IEnumerable<ProductoServicioEntity>> GetAllProductos(int numItems, string param, int? idAlmacen)
        {
            var dic = new Dictionary<string, string>()
            {
                { "numItems", numItems.ToString() },
                { "param", param },
                { "idAlmacen", idAlmacen == null ? string.Empty : idAlmacen.ToString() }
            };
            return await base.GetAsyncV3<IEnumerable<ProductoServicioEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.ProductoServicioBuscar), GlobalValues.Token, dic);
        }
        public async Task<ProductoServicioEntity> GetProducto(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            return await base.GetAsyncV3<ProductoServicioEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.Producto), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<ProductoAgricolaEntity>> GetBuscadorProductos(int numItems, string param)
        {
            var dic = new Dictionary<string, string>()
            {
                { "numItems", numItems.ToString() },
                { "param", param }
            };
            return await base.GetAsyncV3<IEnumerable<ProductoAgricolaEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.ProductoResultante), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<RecursoEntity>> GetBuscadorRecursos(string param, int numItems)
        {
            var dic = new Dictionary<string, string>()
            {
                { "numItems", numItems.ToString() },
                { "param", param }
            };
            return await base.GetAsyncV3<IEnumerable<RecursoEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.BuscarRecurso), GlobalValues.Token, dic);
        }


        public async Task<IEnumerable<RecursoEntity>> GetAllRecursos()
        {
            // Shares the Recursos endpoint with GetRecurso, which adds an id parameter.
            return await base.GetAsyncV3<IEnumerable<RecursoEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Recursos), GlobalValues.Token);
        }

        public async Task<RecursoEntity> GetPersona()
        {
            // No parameters are sent, so the resource returned depends only on the token in
            // GlobalValues.Token.
            return await base.GetAsyncV3<RecursoEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.RecursoPersona), GlobalValues.Token);
        }

        public async Task<RecursoEntity> GetRecurso(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            return await base.GetAsyncV3<RecursoEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.Recursos), GlobalValues.Token, dic);
        }

        /// <summary>
        /// Writes the inherited Token property; the data methods here pass GlobalValues.Token
        /// explicitly instead, so this call does not change the token argument they send.
        /// </summary>
        public void ActualizarToken(string token)
        {
            // A null or empty token is ignored and the previous value is kept.
            if (!string.IsNullOrEmpty(token))
            {
                this.Token = token;
            }
        }

        public async Task<IResponse<string>> Login(Credenciales credencial)
        {
            // The credential fields go in the parameter dictionary alongside fixed flags:
            // validarpersona is always "true", sesion always "false", and aplicacion comes from
            // GlobalValues.CODIGOAPLICACION.
            var dic = new Dictionary<string, string>()
            {
                { "suscripcion", credencial.Suscripcion },
                { "usuario", credencial.Usuario },
                { "password", credencial.Password },
                { "validarpersona", "true" },
                { "sesion", "false" },
                { "aplicacion", GlobalValues.CODIGOAPLICACION }
            };
            // Sends whatever GlobalValues.Token holds at this moment, even though the login itself
            // produces the token; the V2 wrapper is returned so the caller can inspect the
            // outcome.
            return await base.GetAsyncV2<string>(UrlServicio.GetUrlServicio(TipoUrlServicio.Login), GlobalValues.Token, dic);
        }

        public async Task<IResponse<bool>> LogOut(string token = null)
        {
            // The dictionary is built even when token is null, but only used when the token has
            // text.
            var dic = new Dictionary<string, string>()
            {
                { "token", token }
            };
            // The given token, not GlobalValues.Token, is passed as the auth argument, and a null
            // or empty token sends no parameters at all.
            return await base.GetAsyncV2<bool>(UrlServicio.GetUrlServicio(TipoUrlServicio.LogOut),token, string.IsNullOrEmpty(token)?null: dic);
        }

        public async Task<IResponse<TokenUsuario>> GetTokenUsuario(string token = null)
        {
            var dic = new Dictionary<string, string>()
            {
                { "token", token }
            };
            // A non-empty token also becomes the inherited Token before the request, unlike
            // LogOut, which never writes it.
            if (!string.IsNullOrEmpty(token))
            {
                this.Token = token;
            }
            // As in LogOut, the argument token is sent and the parameter dictionary is dropped
            // when it is null or empty.
            return await base.GetAsyncV2<TokenUsuario>(UrlServicio.GetUrlServicio(TipoUrlServicio.TokenUsuario), token, string.IsNullOrEmpty(token) ? null: dic);
        }

        public async Task<IResponse<int>> GetEntornoSuscripcion(string nombreSuscripcion)
        {
            var dic = new Dictionary<string, string>()
            {
                { "nombreSuscripcion", nombreSuscripcion }
            };
            // The subscription name goes out unchanged and the result is an integer wrapped in
            // IResponse.
            return await base.GetAsyncV2<int>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetEntornoSuscripcion), GlobalValues.Token, dic);
        }

        public async Task<IEnumerable<TipoOperacionEntity>> GetAllTipoOperacion()
        {
            // Lists come from TiposOperaciones, while single items come from the separate
            // TipoOperacion endpoint in GetTipoOperacion.
            return await base.GetAsyncV3<IEnumerable<TipoOperacionEntity>>(UrlServicio.GetUrlServicio(TipoUrlServicio.TiposOperaciones), GlobalValues.Token);
        }

        public async Task<TipoOperacionEntity> GetTipoOperacion(int id)
        {
            var dic = new Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };
            // Unlike GetEscandallo and GetRecurso, which reuse their list endpoint, the
            // single-item lookup uses its own endpoint and passes the id as "id".
            return await base.GetAsyncV3<TipoOperacionEntity>(UrlServicio.GetUrlServicio(TipoUrlServicio.TipoOperacion), GlobalValues.Token, dic);
        }

    }
}
