/*
 * Provides one shared instance used by GestorCalculosAnaliticas for SinEspecificar and for any
 * null calculation kind. It returns the base result unchanged apart from its Calculado flag.
 */
using BravoVia.Model.EntidadesQuatera.Analiticas;

namespace BravoVia.Model.Operaciones.EntidadQuatera.CalculosAnaliticas
{
	public class CalcularAnaliticaSinEspecificar : CalcularAnalitica
	{
		public static readonly CalcularAnaliticaSinEspecificar Instance = new CalcularAnaliticaSinEspecificar();

		private CalcularAnaliticaSinEspecificar()
		{
			
		}

		public override AnaliticaValorEntity Calcular(OperacionEnvaseEntity operacionOrigen, AnaliticaValorEntity analiticaOrigen, OperacionEnvaseEntity operacionDestino, AnaliticaValorEntity analiticaDestino)
		{
			var analiticaCalculada = base.Calcular(operacionOrigen, analiticaOrigen, operacionDestino, analiticaDestino);
			// Clears the flag so the value is not marked as derived from the origin.
			analiticaCalculada.Calculado = false;
			return analiticaCalculada;
		}
	}
}
