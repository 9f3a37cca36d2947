/*
 * Holds process-wide static state shared by the rest of the app: device numbers and name, the
 * device-info and logging services, the subscription environment, and the signed-in user's token
 * and names. None of it is synchronized, so every reader sees whatever was last assigned.
 * CargarEstadosOperaciones builds the list of operation states plus an entry for all of them,
 * reading each label from AppResource at the moment of the call. It must run before
 * EstadoOperacionesList is read, because that property is null until then.
 */
using System;
using Rendara.StandardLoginServiceBase;
using Plugin.DeviceInfo.Abstractions;
using Rendara.XamarinLogBase;
using System.Collections.ObjectModel;
using BravoVia.Model.EstadoOperacion;
using BravoVia.Resources;
using System.Linq;
using BravoVia.Model.Enumerados;
using BravoVia.Model.EntidadesQuatera.Consultas.HelperConsultas;

namespace BravoVia.Helpers
{
	public class GlobalValues
	{
		// constantes para el dispositivo
		public static int NUMERODISPOSITIVOLOCAL = 0;
        public static int NUMERODISPOSITIVOFRONTAL = 0;
		public static string NOMBREDISPOSITIVO;
        public static string CODIGOAPLICACION = "ALFATPO-BODEGAS";
		public static string NOMBREAPPAZURE = "AppBravoVia";

		/// <summary>
		/// DEVICE_INFO and LOG stay null until some code assigns them, so callers must not use them
		/// before that.
		/// </summary>
		public static IDeviceInfo DEVICE_INFO = null;
        public static ILogManager LOG = null;
        /// <summary>
        /// Defaults to Produccion when nothing assigns another environment.
        /// </summary>
        public static EntornosEnum EntornoSuscripcion
        {
            get;
            set;
        } = EntornosEnum.Produccion;

        public static TokenUsuario TokenUsuario { get; set; }

        public static String Usuario { get; set; }

        public static String Suscripcion { get; set; }

        public static String NombreUsuario { get; set; }

        public static String Token { get; set; }

        /// <summary>
        /// The setter is private, so only CargarEstadosOperaciones can replace this collection.
        /// </summary>
        public static ObservableCollection<EstadoOperacionEntity> EstadoOperacionesList { get; private set; }

        public static void CargarEstadosOperaciones()
        {

            // On a reload the old collection is emptied first, so anything still holding it sees
            // it cleared, and then the property is pointed at a new collection.
            if (EstadoOperacionesList != null)
            {
                EstadoOperacionesList.Clear();
            }

            EstadoOperacionesList = new ObservableCollection<EstadoOperacionEntity>();
            EstadoOperacionEntity estadoPlanificada = new EstadoOperacionEntity
            {
                Id = Consulta_AGTipoEstadosOperaciones.ID_PLANIFICADA,
                Codigo = AppResource.Planificada,
                Nombre = AppResource.OperacionPlanificada
            };
            EstadoOperacionEntity estadoBloqueada = new EstadoOperacionEntity
            {
                Id = Consulta_AGTipoEstadosOperaciones.ID_BLOQUEADA,
                Codigo = AppResource.Bloqueada,
                Nombre = AppResource.OperacionBloqueada
            };
            EstadoOperacionEntity estadoEliminada = new EstadoOperacionEntity
            {
                Id = Consulta_AGTipoEstadosOperaciones.ID_ELIMINADO,
                Codigo = AppResource.Eliminada,
                Nombre = AppResource.OperacionEliminada
            };
            EstadoOperacionEntity estadoEnProceso = new EstadoOperacionEntity
            {
                Id = Consulta_AGTipoEstadosOperaciones.ID_ENPROCESO,
                Codigo = AppResource.EnProceso,
                Nombre = AppResource.OperacionEnProceso
            };
            EstadoOperacionEntity estadoEjecutada = new EstadoOperacionEntity
            {
                Id = Consulta_AGTipoEstadosOperaciones.ID_EJECUTADA,
                Codigo = AppResource.Ejecutada,
                Nombre = AppResource.OperacionEjecutada
            };
            // This entry stands for all states and takes Id 0 instead of one of the
            // Consulta_AGTipoEstadosOperaciones constants.
            EstadoOperacionEntity estadoTodos = new EstadoOperacionEntity
            {
                Id = 0,
                Codigo = AppResource.Todas,
                Nombre = AppResource.TodasLasOperaciones
            };
            // The collection keeps entries in the order they are added here, with the all-states
            // entry last.
            EstadoOperacionesList.Add(estadoPlanificada);
            EstadoOperacionesList.Add(estadoBloqueada);
            EstadoOperacionesList.Add(estadoEliminada);
            EstadoOperacionesList.Add(estadoEnProceso);
            EstadoOperacionesList.Add(estadoEjecutada);
            EstadoOperacionesList.Add(estadoTodos);
            EstadoOperacionesList.OrderBy(e => e.Codigo).ToList();
        }
    }
}
