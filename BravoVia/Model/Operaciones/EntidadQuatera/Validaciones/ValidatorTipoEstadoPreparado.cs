/*
 * Validates a planned-state operation with the base checks plus a required planning date, whose
 * message comes after the base messages.
 */
using System.Collections.Generic;
using BravoVia.Resources;

namespace BravoVia.Model.Operaciones.EntidadQuatera.Validaciones
{
  public class ValidatorTipoEstadoPreparado : ValidatorTipoEstado
  {
    public ValidatorTipoEstadoPreparado(OperacionEntity entity):base(entity)
    {
    }

    public override IEnumerable<string> Validar()
    {
      List<string> result = new List<string>();

      result.AddRange(base.Validar());

      result.AddRange(ValidateFechaPlanificacion());

      return result;
    }

  }
}
