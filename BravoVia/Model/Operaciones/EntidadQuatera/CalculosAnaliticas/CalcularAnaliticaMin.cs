/*
 * Provides one shared instance, since the constructor is private, registered by
 * GestorCalculosAnaliticas for the Min kind. It takes the base result and sets its numeric value
 * to the smaller of the origin and destination values.
 */
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;

namespace BravoVia.Model.Operaciones.EntidadQuatera.CalculosAnaliticas
{
	public class CalcularAnaliticaMin : CalcularAnalitica
	{
		public static readonly CalcularAnaliticaMin Instance = new CalcularAnaliticaMin();

		private CalcularAnaliticaMin()
		{
			
		}

		public override AnaliticaValorEntity Calcular(OperacionEnvaseEntity operacionOrigen, AnaliticaValorEntity analiticaOrigen, OperacionEnvaseEntity operacionDestino, AnaliticaValorEntity analiticaDestino)
		{
			var analiticaCalculada = base.Calcular(operacionOrigen, analiticaOrigen, operacionDestino, analiticaDestino);

            // The test is strict, so on a tie the destination's value is taken. For example, 5
            // against 8 gives 5.
            analiticaCalculada.ValorNumerico = (analiticaOrigen.ValorNumerico < analiticaDestino.ValorNumerico) ? analiticaOrigen.ValorNumerico : analiticaDestino.ValorNumerico;

			return analiticaCalculada;
		}
	}
}
