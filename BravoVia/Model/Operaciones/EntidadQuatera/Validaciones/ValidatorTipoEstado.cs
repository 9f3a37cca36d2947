/*
 * Base for validating an operation for its state: the constructor stores the operation, and
 * Validar collects messages for a missing state, responsible person and operation type. Derived
 * validators add their own checks by calling the base Validar and then the protected helpers,
 * which read the operation's origin and destination kinds to decide which lines must exist. Each
 * check returns localized message texts, and an empty result means the operation passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Resources;

namespace BravoVia.Model.Operaciones.EntidadQuatera.Validaciones
{
  public abstract class ValidatorTipoEstado : IValidationTipoEstado
  {
    protected OperacionEntity entity;
    public ValidatorTipoEstado(OperacionEntity entity)
    {
      this.entity = entity;
    }


    /// <summary>
    /// Runs all three checks and returns every message found, so none hides another; a responsible
    /// id of null or 0 counts as missing.
    /// </summary>
    public virtual IEnumerable<string> Validar()
    {
      List<string> result = new List<string>();

      if (entity.IdEstadoOperacion == 0)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarEstadoOperacion);
      }

      if (entity.IdResponsable == null || entity.IdResponsable == 0)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarResponsable);
      }

      if (entity.IdTipoOperacion == 0 || entity.TipoOperacion == null)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarElTipoDeOperacion);
      }


      return result;
    }

    /// <summary>
    /// Reads TipoOperacion without a null check, so callers must first know it is set, as Ejecutado
    /// does through HayTipoOperacionOrigenYDestino. Since origin and destination each hold one
    /// kind, at most one origin rule and one destination rule apply, giving at most two messages.
    /// </summary>
    protected IEnumerable<string> ValidarTipoOperacion()
    {
      List<string> result = new List<string>();

      if (DebeHaberEnvasesOrigen() && entity.EnvasesOrigen.Count() == 0)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarEnvasesOrigen);
      }

      if (DebeHaberEnvasesDestino() && entity.EnvasesDestino.Count() == 0)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarEnvasesDestino);
      }

      if (DebeHaberProductosTerminados() && entity.NumProductosTerminados == 0)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarProductosTerminados);
      }

      if (DebeHaberCompras() && entity.OperacionesCompras.Count() == 0)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarCompras);
      }

      if (DebeHaberVentas() && entity.OperacionesVentas.Count() == 0)
      {
        result.Add(AppResource.Operaciones_DebeEspecificarVentas);
      }

      return result;
    }

    protected IEnumerable<string> ValidateFechaPlanificacion()
    {
      // Runs lazily when enumerated; a null date and DateTime.MinValue both count as missing.
      if (!entity.FechaPlanificacionUTC.HasValue || entity.FechaPlanificacionUTC.Equals(DateTime.MinValue))
      {
        yield return AppResource.Operaciones_DebeEspecificarFechaPlanificacion;
      }
    }

    protected bool IsCantidadDestinoMayorCantidadOrigen()
    {
      if (entity.TipoOperacion.Origen.Equals(TipoProcesoOrigen.Envase))
      {
        if (entity.TipoOperacion.Destino.Equals(TipoProcesoDestino.Envase))
        {
          decimal volumenOrigen = decimal.MinusOne * entity.EnvasesOrigen.Sum(t => t.VolumenTrasiego);

          decimal volumenDestino = entity.EnvasesDestino.Sum(t => t.VolumenTrasiego);

          return volumenDestino > volumenOrigen;
        }
      }

      return false;
    }

    protected bool HayRecursoPersona()
    {
      // False when the list is null; otherwise true once any line has a resource with a person id.
      return entity.OperacionesRecursos != null ? entity.OperacionesRecursos.Where(op => op.Recurso != null && op.Recurso.IdPersona != null).Count() > 0 : false;
    }

    protected bool HayTipoOperacionOrigenYDestino()
    {
      if (entity.TipoOperacion != null)
      {
        if (entity.TipoOperacion.Destino.HasValue && entity.TipoOperacion.Origen.HasValue)
        {
          return true;
        }
      }

      return false;
    }

    protected bool DebeHaberEnvasesDestino()
    {
      // A null destination means no destination lines are required, and only Envase requires
      // destination containers.
      if (entity.TipoOperacion.Destino.HasValue)
      {
        return entity.TipoOperacion.Destino.Equals(TipoProcesoDestino.Envase);
      }

      return false;
    }

    protected bool DebeHaberEnvasesOrigen()
    {
      if (entity.TipoOperacion.Origen.HasValue)
      {
        return entity.TipoOperacion.Origen.Equals(TipoProcesoOrigen.Envase);
      }

      return false;
    }

    protected bool DebeHaberProductosTerminados()
    {
      if (entity.TipoOperacion.Destino.HasValue)
      {
        return (entity.TipoOperacion.Destino.Equals(TipoProcesoDestino.Almacen));
      }

      return false;
    }

    protected bool DebeHaberVentas()
    {
      if (entity.TipoOperacion.Destino.HasValue)
      {
        return entity.TipoOperacion.Destino.Equals(TipoProcesoDestino.Venta);
      }

      return false;
    }

    protected bool DebeHaberCompras()
    {
      if (entity.TipoOperacion.Origen.HasValue)
      {
        return entity.TipoOperacion.Origen.Equals(TipoProcesoOrigen.Compra);
      }

      return false;
    }


  }
}
