/*
 * Holds a raw material line of an operation with product, warehouse and units, offers amount and
 * warehouse display strings that are announced again when their sources change, and checks that
 * all three are filled in.
 */
using System.Collections.Generic;

using Rendara.StandardEntities;

using BravoVia.Resources;

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
  public class OperacionMateriaPrimaEntity : SearcherEntidad
  {
    private int _idOperacion;
    private int _idAlmacen;
    private int _idProductoServicio;
    private string _nombreProducto;
    private string _nombreAlmacen;
    private decimal _unidades;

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
        OnPropertyChanged(nameof(CantidadString));
      }
    }

    public string NombreProducto
    {
      get => _nombreProducto;
      set
      {
        _nombreProducto = value;
        OnPropertyChanged();
      }
    }

    public int IdAlmacen
    {
      get => _idAlmacen;
      set
      {
        _idAlmacen = value;
        OnPropertyChanged();
      }
    }

    public string NombreAlmacen
    {
      get => _nombreAlmacen;
      set
      {
        _nombreAlmacen = value;
        OnPropertyChanged();
        OnPropertyChanged(nameof(AlmacenString));
      }
    }

    /// <summary>
    /// Uses the Id from the base entity rather than IdOperacion.
    /// </summary>
    public override string DisplayValue => Id.ToString();

    public override IEnumerable<string> ValidateEntity()
    {
      // Messages come in a fixed order of units, product and warehouse, and only zero fails, so
      // negative units pass; with Unidades 0, IdProductoServicio 7 and IdAlmacen 0 it yields two
      // messages.
      if (Unidades == 0)
      {
        yield return AppResource.Escandallos_DebeEspecificarUnidades;
      }

      if (IdProductoServicio == 0)
      {
        yield return AppResource.Escandallos_DebeEspecificarProducto;
      }

      if (IdAlmacen == 0)
      {
        yield return AppResource.Almacen_DebeEspecificarAlmacen;
      }
    }

    public string CantidadString => $"{AppResource.CantidadDescripcion} {Unidades}";
    /// <summary>
    /// Shows the label and colon even when NombreAlmacen is null.
    /// </summary>
    public string AlmacenString => $"{AppResource.Almacen}: {NombreAlmacen}";
  }
}
