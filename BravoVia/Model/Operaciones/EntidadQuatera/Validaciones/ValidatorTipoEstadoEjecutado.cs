/*
 * Validates an executed operation: the base checks, a required execution date, and the line rules
 * of the operation type when it has both an origin and a destination.
 */
using System.Collections.Generic;
using BravoVia.Resources;

namespace BravoVia.Model.Operaciones.EntidadQuatera.Validaciones
{
  public class ValidatorTipoEstadoEjecutado : ValidatorTipoEstado
  {
    public ValidatorTipoEstadoEjecutado(OperacionEntity entity) : base(entity)
    {
    }

    public override IEnumerable<string> Validar()
    {
      List<string> result = new List<string>();

      result.AddRange(base.Validar());

      if (!entity.FechaUTC.HasValue)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarFecha);
      }

      if(HayTipoOperacionOrigenYDestino())
      {
        result.AddRange(ValidarTipoOperacion());
      }
      else
      {
        // A missing operation type also lands here, after the base type message.
        result.Add(AppResource.Operaciones_TipoOperacionSinOrigenDestino);
      }

      return result;
    }
  }
}
