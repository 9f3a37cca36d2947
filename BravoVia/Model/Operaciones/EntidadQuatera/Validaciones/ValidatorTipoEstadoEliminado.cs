/*
 * Validates an operation with only the common base checks, copying their messages into a new list;
 * it adds no rule of its own.
 */
using System.Collections.Generic;
using BravoVia.Resources;

namespace BravoVia.Model.Operaciones.EntidadQuatera.Validaciones
{
  public class ValidatorTipoEstadoEliminado : ValidatorTipoEstado
  {
    public ValidatorTipoEstadoEliminado(OperacionEntity entity) : base(entity)
    {
    }

    public override IEnumerable<string> Validar()
    {
      List<string> result = new List<string>();
      
      result.AddRange(base.Validar());

      return result;
    }
  }
}
