/*
 * Holds one shared read-only string, LOTE, for other code to reference.
 */
namespace BravoVia.Model.EntidadesQuatera.Base.Configuration
{
	public static class ConfigurationAgricolaBase
	{
        public static readonly string LOTE = "Lote";
        
    }
}
