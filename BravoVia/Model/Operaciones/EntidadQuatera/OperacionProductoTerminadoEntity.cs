/*
 * Holds a finished product line of an operation with units, product, an optional agricultural
 * product and an optional warehouse, each setter raising a change notification, and checks that
 * units, product and warehouse are given.
 */
using System.Collections.Generic;

using Rendara.StandardEntities;

using BravoVia.Resources;

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
  public class OperacionProductoTerminadoEntity : SearcherEntidad
  {
    private int _idOperacion;
    private int _idProductoServicio;
    private decimal _unidades;
    private int? _idProductoAgricola;
    private int? _idAlmacen;

    public int IdOperacion
    {
      get => _idOperacion;
      set
      {
        _idOperacion = value;
        OnPropertyChanged();
      }
    }

    public int IdProductoServicio
    {
      get => _idProductoServicio;

      set
      {
        _idProductoServicio = value;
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
      }
    }

    #region ConsumoAgricola

    public int? IdProductoAgricola
    {
      get => _idProductoAgricola;

      set
      {
        _idProductoAgricola = value;
        OnPropertyChanged();
      }
    }

    #endregion

    #region AlmacenPT

    /// <summary>
    /// Nullable, so an unset warehouse is null; ValidateEntity treats null and 0 alike.
    /// </summary>
    public int? IdAlmacen
    {
      get => _idAlmacen;

      set
      {
        _idAlmacen = value;
        OnPropertyChanged();
      }
    }
    #endregion

    public override string DisplayValue => Id.ToString();

    public override IEnumerable<string> ValidateEntity()
    {
      if (Unidades == 0)
      {
        yield return AppResource.Escandallos_DebeEspecificarUnidades;
      }

      if (IdProductoServicio == 0)
      {
        yield return AppResource.Escandallos_DebeEspecificarProducto;
      }

      // Unidades 4, IdProductoServicio 9 and IdAlmacen null yield only the warehouse message;
      // IdProductoAgricola is not checked.
      if (IdAlmacen == null || IdAlmacen == 0)
      {
        yield return AppResource.Almacen_DebeEspecificarAlmacen;
      }
    }
  }
}
