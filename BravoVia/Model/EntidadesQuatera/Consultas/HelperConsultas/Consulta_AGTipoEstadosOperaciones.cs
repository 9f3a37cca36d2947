/*
 * Pairs each operation state code string with an integer id as shared read-only values. The ids
 * are not consecutive: four states use 1 to 4 and the executed state uses 99.
 */
namespace BravoVia.Model.EntidadesQuatera.Consultas.HelperConsultas
{
	public static class Consulta_AGTipoEstadosOperaciones
	{
		public static readonly string CODIGO_PLANIFICADA = "PLANIFICADA";
		public static readonly string CODIGO_BLOQUEADA = "BLOQUEADA";
		public static readonly string CODIGO_EJECUTADA = "EJECUTADA";
		public static readonly string CODIGO_ELIMINADO = "ELIMINADO";
        public static readonly string CODIGO_ENPROCESO = "ENPROCESO";

        public static readonly int ID_PLANIFICADA = 1;
		public static readonly int ID_BLOQUEADA = 2;
		/// <summary>
		/// At 99, this id sorts after every other state id here under any numeric ordering.
		/// </summary>
		public static readonly int ID_EJECUTADA = 99;
		public static readonly int ID_ELIMINADO = 3;
        public static readonly int ID_ENPROCESO = 4;
    }
}
