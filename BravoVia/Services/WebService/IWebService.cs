using Rendara.StandardLoginServiceBase;
using Rendara.XamarinServiciosWebExtensionBase;
using BravoVia.Model;
using BravoVia.Model.EntidadesQuatera.Almacen.Almacen;
using BravoVia.Model.EntidadesQuatera.Areas;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.ERP;
using BravoVia.Model.EntidadesQuatera.ERP.Productos;
using BravoVia.Model.EntidadesQuatera.Escandallos;
using BravoVia.Model.EntidadesQuatera.Productos;
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Model.EntidadesXamarin.DispositivoLocal;
using BravoVia.Model.EntidadesXamarin.Operaciones;
using BravoVia.Model.Operaciones;
using BravoVia.Model.Operaciones.EntidadQuatera;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BravoVia.Services.WebService
{
    /// <summary>
    /// Defminimos los métodos necesarios para el WebService
    /// </summary>
    public interface IWebService : IBaseWebService
    {
        #region Autorizacion
        /// <summary>
        /// Metodo que devuelve si las credenciales son correctas o no
        /// </summary>
        /// <param name="credenciales">Credenciales</param>
        /// <returns>Boolean</returns>
        Task<bool> ValidateCredenciales(Credenciales credenciales);

        /// <summary>
        /// Metodo para cerrar sesion en el webService
        /// </summary>
        /// <returns></returns>
        Task<bool> LogOut();

        /// <summary>
        /// Método que consulta los datos de la sesion del usuario.
        /// </summary>
        /// <param name="token">token de identificación del usuario</param>
        /// <returns></returns>
        Task<TokenUsuario> GetTokenUsuario(string token);

        /// <summary>
        /// Método que guarda el dispositivo local en el sistema
        /// </summary>
        /// <param name="dispositivoLocal">Dispositivo local</param>
        /// <returns>Dispositivol Local actualizado con el Id actualizado</returns>
        Task<DispositivoLocal> SaveDispositivoLocal(DispositivoLocal dispositivoLocal);

        /// <summary>
        /// Método que recupera información del entorno de la suscripción
        /// </summary>
        /// <param name="nombreSuscripcion">Cliente a consultar</param>
        /// <returns>Entorno de la suscripción [int]</returns>
        Task<int> GetEntornoSuscripcion(string nombreSuscripcion);
        #endregion

        #region Localizaciones
        /// <summary>
        /// Método que recoge todas las localizaciones y las transforma en una lista de opcines dinámicas
        /// </summary>
        /// <returns>Lista de localizaciones</returns>
        Task<IEnumerable<AreasEntity>> GetAllLocalizaciones();

        /// <summary>
        /// Método que devuelve una entidad de las localizaciones en base a un ID
        /// </summary>
        /// <param name="id">Localizacion</param>
        /// <returns>Localizacion entity</returns>
        Task<AreasEntity> GetLocalizacionesById(int id);

        /// <summary>
        /// Método que devuelve los envases de una sección
        /// </summary>
        /// <param name="id">Id de la sección</param>
        /// <returns>Envase entity</returns>
        Task<IEnumerable<EnvasesEntity>> GetEnvasesBySeccion(int id);

        /// <summary>
        /// Metodo que obtiene un objeto de tipo LocalizacionesEntity dado el id de una seccion.
        /// </summary>
        /// <param name="idSeccion">Id de la sección.</param>
        /// <returns>LocalizacionesEntity</returns>
        Task<LocalizacionesEntity> GetLocalizacionBySeccion(int idSeccion);
        #endregion

        #region Operaciones
        /// <summary>
        /// Método que obtiene una operación a partir de un ID
        /// return tipo de clase abstracta, la cual implementará un tipo de Entidad X
        /// </summary>
        /// <param name="id">Operacion Id</param>
        /// <param name="ultimoIdPagina"></param>
        /// <param name="ultimoValorPagina"></param>
        /// <returns></returns>
        Task<IEnumerable<OperacionesXEntity>> GetOperacionesById(int id, string ultimoValorPagina, string ultimoIdPagina);

        /// <summary>
        /// Método que obtiene una lista de operaciones filtradas para el calendario
        /// </summary>
        /// <param name="fechaSeleccion">Fecha</param>
        /// <param name="estadoOperacion">Estado de la operación</param>
        /// <param name="recurso">Recurso</param>
        /// <param name="numItems">Número de elementos</param>
        /// <returns>Operaciones XEntity</returns>
        Task<IEnumerable<OperacionesXEntity>> GetFilteredOperations(int numItems, string recurso, DateTime fechaSeleccion, int estadoOperacion);
        #endregion

        #region Envases
        /// <summary>
        /// Método que obtiene una lista de un envase datas por un texto.
        /// </summary>
        /// <param name="searchText">Texto de búsqueda</param>
        /// <param name="ultimoValorPagina">Ultimo valor de la paginación.</param>
        /// <param name="ultimoIdPagina">Ultimo id de la paginacizón.</param>
        /// <returns></returns>
        Task<IEnumerable<OperacionesEnvaseVentaXEntity>> GetEnvaseVenta(string searchText, string ultimoValorPagina, string ultimoIdPagina);

        /// <summary>
        /// Método que obtiene una lista de un envase datas por un texto.
        /// </summary>
        /// <param name="searchText">texto de búsqueda</param>
        /// <param name="ultimoValorPagina"></param>
        /// <param name="ultimoIdPagina"></param>
        /// <returns></returns>
        Task<IEnumerable<OperacionesCompraXEntity>> GetCompraEnvase(string searchText, string ultimoValorPagina, string ultimoIdPagina);
        #endregion

        #region Operaciones entidades
        /// <summary>
        /// Método que obtiene los datos filtrados del calendario
        /// </summary>
        /// <param name="numItems">Número de elementos</param>
        /// <param name="idResponsable">identificador del recurso al que se le filtrara</param>
        /// <param name="fechaSeleccionInicio">fecha donde empieza a filtrarse</param>
        /// <param name="fechaSeleccionFin">fecha final del filtro</param>
        /// <param name="estadoOperacion">estado de la operación</param>
        /// <returns>Lista de operaciones</returns>
        Task<IEnumerable<OperacionEntity>> GetFilteredOperations(int numItems,
            int idResponsable, DateTime fechaSeleccionInicio, DateTime fechaSeleccionFin, int estadoOperacion);

        /// <summary>
        /// Método que obtiene una lista de envases dado el id de una operación.
        /// </summary>
        /// <param name="id">Id de la operación.</param>
        /// <param name="ultimoValorPagina">Ultimo valor de la paginación.</param>
        /// <param name="ultimoIdPagina">Ultimo id de la paginacizón.</param>
        /// <returns></returns>
        Task<IEnumerable<OperacionesEnvaseVentaXEntity>> GetEnvaseVentaById(int id, string ultimoValorPagina, string ultimoIdPagina);

        /// <summary>
        /// Método que obtiene una lista de envases dado el id de una operación.
        /// </summary>
        /// <param name="id">Id de la operación.</param>
        /// <param name="ultimoValorPagina">Ultimo valor de la paginación.</param>
        /// <param name="ultimoIdPagina">Ultimo id de la paginacizón.</param>
        /// <returns></returns>
        Task<IEnumerable<OperacionesCompraXEntity>> GetCompraEnvaseById(int id, string ultimoValorPagina, string ultimoIdPagina);

        /// <summary>
        /// Guarda la operacion actual
        /// </summary>
        /// <param name="operacion"></param>
        /// <returns></returns>
        Task<OperacionEntity> SaveOperacion(OperacionEntity operacion);

        /// <summary>
        /// Retornar la operacion a partir de su Id.
        /// </summary>
        /// <param name="id">Id de la operacion </param>
        /// <returns></returns>
        Task<OperacionEntity> GetOperacionEntity(int id);

        /// <summary>
        /// Retornar las operaciones siguientes a la persona que esta logueada
        /// </summary>
        /// <param name="operacion"></param>
        /// <returns></returns>
        Task<List<int>> GetNextOperaciones(OperacionEntity operacion);
        #endregion

        #region Envase
        /// <summary>
        /// Método que obtiene la ficha de un envase.
        /// </summary>
        /// <param name="id">Id del envase.</param>
        /// <returns></returns>
        Task<FichaEnvaseEntity> GetFichaEnvase(int id);

        /// <summary>
        /// Método que obtiene un envase.
        /// </summary>
        /// <param name="id">Id del envase.</param>
        /// <returns></returns>
        Task<EnvasesEntity> GetEnvase(int id);
        #endregion

        #region ERP
        /// <summary>
        /// Retornar el código de lote dado un codigo de producto, y un codigo de envase.
        /// </summary>
        /// <param name="codProducto"></param>
        /// <param name="codEnvase"></param>
        /// <returns></returns>
        Task<string> GetLote(string codProducto, string codEnvase);
        #endregion

        #region ENVASES
        /// <summary>
        /// Searches containers by text, returning up to numeroItems results.
        /// </summary>
        Task<IEnumerable<EnvasesEntity>> GetBuscadorEnvases(string searchText, int numeroItems);
        #endregion

        #region PERSONA
        /// <summary>
        /// Retornar mis dpatos
        /// </summary>
        /// <returns>Collección de personas</returns>
        Task<IEnumerable<PersonaEntity>> GetAllPersonas();
        #endregion

        #region ALMACENES
        /// <summary>
        /// Retornar mis dpatos
        /// </summary>
        /// <returns>Collección de almacenes</returns>
        Task<IEnumerable<AlmacenEntity>> GetAllAlmacenes();
        #endregion

        # region Recurso
        /// <summary>
        /// Método para obtener recursos dado un texto y numero de items
        /// </summary>
        /// <param name="searchText"> Texto que sirve como filtro</param>
        /// <param name="numItems"> Numero de Items a mostrar </param>
        /// <returns>Lista de recursos</returns>
        Task<IEnumerable<RecursoEntity>> GetBuscadorRecursos(string searchText, int numItems);

        /// <summary>
        /// Método que obtiene un recurso.
        /// </summary>
        /// <returns>Recurso</returns>
        Task<RecursoEntity> GetPersona();

        /// <summary>
        /// Retornar mis dpatos
        /// </summary>
        /// <returns>Collección de recursos</returns>
        Task<IEnumerable<RecursoEntity>> GetAllRecursos();

        /// <summary>
        /// Método que obtiene un recurso por id
        /// </summary>
        /// <param name="id">Identificador del recurso</param>
        /// <returns>Recurso</returns>
        Task<RecursoEntity> GetRecurso(int id);
        #endregion

        #region PRODUCTOS Y PRODUCTOS AGRICOLAS
        /// <summary>
        /// Retornar mis dpatos
        /// </summary>
        /// <returns>Colección de productos</returns>
        /// <param name="numItems">Numero de items a retornar</param>
        /// <param name="param">Parametro de consulta</param>
        /// <param name="idAlmacen">Identificador del almacen al que verán los productos</param>
        Task<IEnumerable<ProductoServicioEntity>> GetAllProductos(int numItems, string param, int? idAlmacen);
        
        /// <summary>
        /// Método que recupera un producto ERP
        /// </summary>
        /// <param name="idProducto">Identificador del producto ERP</param>
        /// <returns></returns>
        Task<ProductoServicioEntity> GetProducto(int idProducto);

        /// <summary>
        /// busqueda de productos para mezclas
        /// </summary>
        /// <param name="searchText"></param>
        /// <returns></returns>
        Task<IEnumerable<ProductoAgricolaEntity>> GetBuscadorProductos(int numItems, string searchText);
        #endregion

        #region TIPOS-OPERACIONES
        /// <summary>
        /// Método que obtiene los tipos de operación
        /// </summary>
        /// <returns>Tipos de operaciones</returns>
        Task<IEnumerable<TipoOperacionEntity>> GetAllTipoOperacion();

        /// <summary>
        /// Método que obtiene un tipo de operación
        /// </summary>
        /// <param name="id">Identificador</param>
        /// <returns>Tipo de operación</returns>
        Task<TipoOperacionEntity> GetTipoOperacion(int id);
        #endregion

        #region ESCANDALLOS
        /// <summary>
        /// Retornar mis dpatos
        /// </summary>
        /// <returns>Collección de escandallos</returns>
        Task<IEnumerable<EscandalloEntity>> GetAllEscandallo();

        /// <summary>
        /// Obtiene un escandallo por un Id
        /// </summary>
        /// <param name="id">Id por el cual se recupera</param>
        /// <returns></returns>
        Task<EscandalloEntity> GetEscandallo(int id);
        #endregion
    }
}
