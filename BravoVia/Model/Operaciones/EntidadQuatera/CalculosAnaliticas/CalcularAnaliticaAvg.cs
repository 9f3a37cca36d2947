/*
 * Provides one shared instance, since the constructor is private, which GestorCalculosAnaliticas
 * registers for the Avg kind. Calcular takes the base result and replaces its numeric value with a
 * volume-weighted average of the origin and destination values.
 */
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;

namespace BravoVia.Model.Operaciones.EntidadQuatera.CalculosAnaliticas
{
	public class CalcularAnaliticaAvg : CalcularAnalitica
	{
		public static readonly CalcularAnaliticaAvg Instance = new CalcularAnaliticaAvg();

		private CalcularAnaliticaAvg()
		{
			
		}

		public override AnaliticaValorEntity Calcular(OperacionEnvaseEntity operacionOrigen, AnaliticaValorEntity analiticaOrigen, OperacionEnvaseEntity operacionDestino, AnaliticaValorEntity analiticaDestino)
		{
			var analiticaCalculada = base.Calcular(operacionOrigen, analiticaOrigen, operacionDestino, analiticaDestino);

			// Weights each value by its container volume. For example, volume 100 at value 10 and
			// volume 300 at value 20 give (1000 + 6000) / 400 = 17.5.
			analiticaCalculada.ValorNumerico = ((operacionOrigen.VolumenEnvase * analiticaOrigen.ValorNumerico) + (operacionDestino.VolumenEnvase * analiticaDestino.ValorNumerico)) / (operacionOrigen.VolumenEnvase + operacionDestino.VolumenEnvase);

			return analiticaCalculada;
		}
	}
}
