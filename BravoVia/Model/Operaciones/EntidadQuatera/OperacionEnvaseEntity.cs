/*
 * Holds one container's side of an operation, origin or destination, with its transfer and
 * container volumes, product and lot data and a list of analysis values. Each setter raises a
 * change notification so bound views refresh, and the volume, container and product name setters
 * also announce the display strings built from them. CalcularAnaliticas only runs on a destination
 * entity and brings its analysis list in line with an origin entity for a given set of analysis
 * types. ValidateEntity checks the transfer volume against the container volume for origin sides
 * only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

using Rendara.StandardEntities;

using Newtonsoft.Json;

using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Resources;

using Plugin.Multilingual;

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
  public class OperacionEnvaseEntity : SearcherEntidad, IListaAnaliticasValores
  {
    private int _idEnvase;
    private int? _idGrupoEnvase;
    private int _idOperacion;
    private int? _idLote;
    private decimal _volumenTrasiego;
    private decimal _volumenEnvase;
    private int? _idProductoAgricola;
    private EnvasesEntity _envaseEntity;
    /// <summary>
    /// Defaults to false, so an entity counts as an origin until set: CalcularAnaliticas then
    /// throws and ValidateEntity applies the volume check.
    /// </summary>
    private bool _esDestino = false;
    private string _lote;
    private LoteEntity _loteAgricola;
    private string _nombreProductoAgricola;
    private string _codigoProductoAgricola;
    private int _idAlmacenEnvase;
    private int _idProductoServicio;
    /// <summary>
    /// Starts as an empty collection so the lookups in CalcularAnaliticas work on a fresh entity;
    /// the setter swaps in a whole new collection, and handlers on the old one's change events do
    /// not see later edits.
    /// </summary>
    private ObservableCollection<AnaliticaValorEntity> _analiticaValores = new ObservableCollection<AnaliticaValorEntity>();

    public int IdEnvase
    {
      get => _idEnvase;
      set
      {
        _idEnvase = value;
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

    [JsonProperty(PropertyName = "VolumenTrasiego")]
    public decimal VolumenTrasiego
    {
      get => _volumenTrasiego;

      set
      {
        _volumenTrasiego = value;
        OnPropertyChanged();
        // CantidadString is built from this value, so it is announced too; without it a bound
        // label would keep the old amount.
        OnPropertyChanged(nameof(CantidadString));
      }
    }

    [JsonProperty(PropertyName = "VolumenEnvase")]

    public decimal VolumenEnvase
    {
      get => _volumenEnvase;

      set
      {
        _volumenEnvase = value;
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

    public bool EsDestino
    {
      get => _esDestino;

      set
      {
        _esDestino = value;
        OnPropertyChanged();
      }

    }

    public EnvasesEntity EnvaseEntity
    {
      get => _envaseEntity;
      set
      {
        _envaseEntity = value;
        OnPropertyChanged();
        OnPropertyChanged(nameof(EnvaseString));
      }
    }

    public LoteEntity LoteEntity
    {
      get => _loteAgricola;
      set
      {
        _loteAgricola = value;
        OnPropertyChanged();
      }
    }

    public string Lote
    {
      get => _lote;
      set
      {
        _lote = value;
        OnPropertyChanged();
      }
    }

    public ObservableCollection<AnaliticaValorEntity> AnaliticaValores
    {
      get => _analiticaValores;
      set
      {
        _analiticaValores = value;
        OnPropertyChanged();
      }
    }
    #endregion

    public string NombreProductoAgricola
    {
      get => _nombreProductoAgricola;

      set
      {
        _nombreProductoAgricola = value;
        OnPropertyChanged();
        OnPropertyChanged(nameof(NombreProductoString));
      }
    }

    #region propiedades hijas
    public int? IdGrupoEnvase
    {
      get => _idGrupoEnvase;

      set
      {
        _idGrupoEnvase = value;
        OnPropertyChanged();
      }
    }

    public int? IdLote
    {
      get => _idLote;

      set
      {
        _idLote = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Requires EnvaseEntity to be set, as NombreCodigo is read from it directly.
    /// </summary>
    public string EnvaseString => $"{AppResource.EnvaseOp} {EnvaseEntity.NombreCodigo}";

    public string CantidadString
    {
      get
      {
        // A zero amount shows only the label followed by a space; any other amount follows the
        // label after a space.
        if (_volumenTrasiego == 0)
        {
          return $"{AppResource.CantidadMovimiento} {string.Empty}";
        }

        return $"{AppResource.CantidadMovimiento} {_volumenTrasiego}";
      }

    }

    public string NombreProductoString
    {
      get
      {
        // Only null picks the no-product text; an empty name takes the product branch and shows
        // the label with nothing after it.
        if (_nombreProductoAgricola == null)
        {
          return $"{AppResource.NoContieneProducto}";
        }
        else
        {
          return $"{AppResource.Producto} {_nombreProductoAgricola}";
        }
      }
    }

    #endregion
    public override string DisplayValue => IdOperacion.ToString();

    public string CodigoProductoAgricola
    {
      get => _codigoProductoAgricola;

      set
      {
        _codigoProductoAgricola = value;
        OnPropertyChanged();
      }
    }

    public int IdAlmacenEnvase
    {
      get => _idAlmacenEnvase;

      set
      {
        _idAlmacenEnvase = value;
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


    /// <summary>
    /// Must be called on a destination with a non-null origin and type list. For each requested
    /// analysis type it looks up the matching value on both sides: a calculated destination value
    /// is kept, an uncalculated one is replaced by a copy of the origin's, and a missing one is
    /// filled from the origin. Types the origin lacks leave the destination untouched.
    /// </summary>
    public void CalcularAnaliticas(IEnumerable<TipoOperacionTipoAnaliticaEntity> TiposAnaliticas, OperacionEnvaseEntity origen)
    {
      if (!EsDestino)
      {
        // Rejects origin entities before any change, so a failed call leaves AnaliticaValores as
        // it was.
        throw new Exception(AppResource.Operaciones_ErrorNoDestinoCalculoAnalitica);
      }

      //Si la analitica es del tipo calculadora ambos deben tener la misma analitica para que se pueda calcular
      foreach (var tipo in TiposAnaliticas)
      {
        // Only the first value of each type is considered on either side; further entries of the
        // same type stay as they are.
        var analiticaDestino = AnaliticaValores.FirstOrDefault(a => a.IdTipoAnalitica == tipo.IdTipoAnalitica);
        var analiticaOrigen = origen.AnaliticaValores.FirstOrDefault(a => a.IdTipoAnalitica == tipo.IdTipoAnalitica);

        // When both sides hold the type, a destination value that was not calculated is dropped so
        // it cannot pass as derived, and a fresh copy of the origin's takes its place below, so a
        // second call leaves the same values.
        if (analiticaDestino != null && analiticaOrigen != null)
        {
          /*los valores se deberian haber calculado anteriormente esto aqui no deberia de ejecutarse
           no obstante es necesario mantener la consistencia en entidad del gui*/
          if (!analiticaDestino.Calculado)
          {
            // Removing and re-adding moves this type to the end of the collection, so bound lists
            // may show it in a new place.
            AnaliticaValores.Remove(analiticaDestino);
            analiticaDestino = null;
          }
        }
        if (analiticaDestino == null && analiticaOrigen != null)
        {
          // The copy carries only the fields set here and is marked not calculated: an origin
          // value of 12.5 for type 3 becomes a new destination entry with 12.5, type 3 and
          // Calculado false, so the next call replaces it again.
          AnaliticaValores.Add(new AnaliticaValorEntity()
          {
            ValorNumerico = analiticaOrigen.ValorNumerico,
            ValorGenerico = analiticaOrigen.ValorGenerico,
            IdTipoAnalitica = analiticaOrigen.IdTipoAnalitica,
            TipoAnalitica = analiticaOrigen.TipoAnalitica,
            NombreTipoAnalitica = analiticaOrigen.NombreTipoAnalitica,
            NombreUnidad = analiticaOrigen.NombreUnidad,
            Calculado = false
          });
        }
      }
    }

    /// <summary>
    /// Valida el volumen de trasiego
    /// Si el trasiego es mayor que el volumen del origen, error siempre y cuando no sea destino, en destino siempre puede ser mayor porque el origen esta vaciado
    /// </summary>
    /// <returns></returns>
    public override IEnumerable<string> ValidateEntity()
    {
      // Equal volumes pass: with VolumenEnvase 500, a transfer of 500 gives no message and 600
      // gives one, while on a destination 600 also passes.
      if (VolumenTrasiego > VolumenEnvase && !_esDestino)
      {
        yield return AppResource.Operaciones_ErrorVolumenTrasiego;
      }
    }
  }
}
