/*
 * Maps each calculation kind to its shared calculator instance. Calcular reads the kind from the
 * analytic-type link, falls back to SinEspecificar when it is null, looks up the calculator and
 * passes the origin and destination operations and values straight through.
 */
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using System.Collections.Generic;

namespace BravoVia.Model.Operaciones.EntidadQuatera.CalculosAnaliticas
{
	public class GestorCalculosAnaliticas
	{
		/// <summary>
		/// Five kinds are registered. Looking up a kind that is not in the dictionary makes the
		/// indexer throw KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<TipoCalculoAnaliticaAPartirOrigen, CalcularAnalitica> CalculosTypeDictionary = new Dictionary<TipoCalculoAnaliticaAPartirOrigen, CalcularAnalitica>()
		{
			{TipoCalculoAnaliticaAPartirOrigen.Sum, CalcularAnaliticaSuma.Instance },
			{TipoCalculoAnaliticaAPartirOrigen.SinEspecificar, CalcularAnaliticaSinEspecificar.Instance },
			{TipoCalculoAnaliticaAPartirOrigen.Min, CalcularAnaliticaMin.Instance },
			{TipoCalculoAnaliticaAPartirOrigen.Max, CalcularAnaliticaMax.Instance },
			{TipoCalculoAnaliticaAPartirOrigen.Avg, CalcularAnaliticaAvg.Instance },
		};

		public static AnaliticaValorEntity Calcular(TipoOperacionTipoAnaliticaEntity tipoAnalitica, OperacionEnvaseEntity operacionOrigen, AnaliticaValorEntity analiticaOrigen, OperacionEnvaseEntity operacionDestino, AnaliticaValorEntity analiticaDestino)
		{
			// For example, a link with CalculoAPartirOrigen null resolves to SinEspecificar, and
			// one set to Avg resolves to the weighted-average calculator.
			TipoCalculoAnaliticaAPartirOrigen tipoCalculoAnaliticaAPartirOrigen = tipoAnalitica.CalculoAPartirOrigen ?? TipoCalculoAnaliticaAPartirOrigen.SinEspecificar;
			return CalculosTypeDictionary[tipoCalculoAnaliticaAPartirOrigen].Calcular(operacionOrigen, analiticaOrigen, operacionDestino, analiticaDestino);
		}
	}
}
