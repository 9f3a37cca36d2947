/*
 * Provides one shared instance registered by GestorCalculosAnaliticas for the Sum kind. It adds
 * the origin's value onto the numeric value produced by the base calculation.
 */
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;

namespace BravoVia.Model.Operaciones.EntidadQuatera.CalculosAnaliticas
{
	public class CalcularAnaliticaSuma : CalcularAnalitica
	{
		public static readonly CalcularAnaliticaSuma Instance = new CalcularAnaliticaSuma();

		private CalcularAnaliticaSuma()
		{
			
		}

		public override AnaliticaValorEntity Calcular(OperacionEnvaseEntity operacionOrigen, AnaliticaValorEntity analiticaOrigen, OperacionEnvaseEntity operacionDestino, AnaliticaValorEntity analiticaDestino)
		{
			var analiticaCalculada = base.Calcular(operacionOrigen, analiticaOrigen, operacionDestino, analiticaDestino);

			// Adds to the base result's value, not explicitly to the destination's. For example, a
			// base value of 4 and an origin value of 6 give 10.
			analiticaCalculada.ValorNumerico = analiticaCalculada.ValorNumerico + analiticaOrigen.ValorNumerico;

			return analiticaCalculada;
		}
	}
}
