/*
 * Holds a resource line of an operation with its id, the resource object and units, and checks
 * that a resource id and units are given.
 */
using System.Collections.Generic;

using Rendara.StandardEntities;

using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.Resources;

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
  public class OperacionRecursoEntity : SearcherEntidad
  {
    private int _idRecurso;
    private int _idOperacion;
    private decimal _unidades;
    private RecursoEntity _recurso;

    public int IdRecurso
    {
      get => _idRecurso;
      set
      {
        _idRecurso = value;
        OnPropertyChanged();
      }
    }

    public int IdOperacion
    {
      get => _idOperacion;
      set
      {
        _idOperacion = value;
        OnPropertyChanged();
      }
    }

    public decimal Unidades
    {
      get => _unidades;
      set
      {
        _unidades = value;
        OnPropertyChanged();
        // CantidadString is derived from units, so it is announced too.
        OnPropertyChanged(nameof(CantidadString));
      }
    }

    public RecursoEntity Recurso
    {
      get => _recurso;
      set
      {
        _recurso = value;
        OnPropertyChanged();
      }
    }


    /// <summary>
    /// Requires Recurso to be set; the id alone is not enough for display.
    /// </summary>
    public override string DisplayValue => Recurso.RecursoNombreString;


    public override IEnumerable<string> ValidateEntity()
    {

      // Checks the id only; the Recurso object is not looked at here.
      if (IdRecurso == 0)
      {
        yield return AppResource.Recurso_DebEspecificarRecurso;
      }

      if (Unidades == 0)
      {
        yield return AppResource.Recursos_DebeEspecificarUnidades;
      }

    }

    public string CantidadString => $"{AppResource.CantidadUnidad} {Unidades}";
  }
}
