/*
 * Maps an operation state id to the validator type for that state and builds one for a given
 * operation through reflection.
 */
using System.Collections.Generic;

namespace BravoVia.Model.Operaciones.EntidadQuatera.Validaciones
{
  public class ValidatorFactory
  {
    /// <summary>
    /// The planned, blocked and in-process states all share the prepared-state validator, so each
    /// of them also requires a planning date.
    /// </summary>
    public static readonly Dictionary<int, System.Type> ValidatorTypeDictionary = new Dictionary<int, System.Type>()
    {
        { EntidadesQuatera.Consultas.HelperConsultas.Consulta_AGTipoEstadosOperaciones.ID_PLANIFICADA , typeof(ValidatorTipoEstadoPreparado) } ,
        { EntidadesQuatera.Consultas.HelperConsultas.Consulta_AGTipoEstadosOperaciones.ID_BLOQUEADA , typeof(ValidatorTipoEstadoPreparado) },
        { EntidadesQuatera.Consultas.HelperConsultas.Consulta_AGTipoEstadosOperaciones.ID_EJECUTADA, typeof(ValidatorTipoEstadoEjecutado) },
        { EntidadesQuatera.Consultas.HelperConsultas.Consulta_AGTipoEstadosOperaciones.ID_ELIMINADO , typeof(ValidatorTipoEstadoEliminado) } ,
        { EntidadesQuatera.Consultas.HelperConsultas.Consulta_AGTipoEstadosOperaciones.ID_ENPROCESO , typeof(ValidatorTipoEstadoPreparado) }
    };

   
    public static IValidationTipoEstado Create(int tipo, OperacionEntity operacionEntity)
    {
      // Activator picks the constructor taking the operation; a state id missing from the map
      // throws KeyNotFoundException.
      return System.Activator.CreateInstance(ValidatorTypeDictionary[tipo], operacionEntity) as ValidatorTipoEstado;
    }
  }
}
