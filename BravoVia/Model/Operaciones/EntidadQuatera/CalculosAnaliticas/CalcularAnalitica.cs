/*
 * Base for deriving a destination container's analysis value from an origin; the default Calcular
 * ignores both origin arguments, sets Calculado on the given destination value and returns that
 * same instance.
 */
using BravoVia.Model.EntidadesQuatera.Analiticas;

namespace BravoVia.Model.Operaciones.EntidadQuatera.CalculosAnaliticas
{
  public abstract class CalcularAnalitica
  {
    public virtual AnaliticaValorEntity Calcular(OperacionEnvaseEntity operacionOrigen,
                                                 AnaliticaValorEntity analiticaOrigen,
                                                 OperacionEnvaseEntity operacionDestino,
                                                 AnaliticaValorEntity analiticaDestino)
    {
      analiticaDestino.Calculado = true;

      return analiticaDestino;
    }

  }
}
