/*
 * Holds the container-group side of an operation: group and product ids and names, fill type, lot,
 * selected quantity and a list of analysis values, each raising a change notification when set.
 * GeneraLote builds a new lot object from a lot text and stores it through the LoteEntity
 * property, so views bound to it refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using Rendara.StandardEntities;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using BravoVia.Model.EntidadesQuatera.Analiticas;

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
  public class OperacionGrupoEnvaseEntity : SearcherEntidad, IListaAnaliticasValores
  {
    #region campos
    private string _nombreAGProductoAgricola;
    private string _nombreAGGrupoEnvase;
    
    private int _idAGGrupoEnvase;
    private int? _idAGProductoAgricola;
    private int? _idAGLote;
    private TipoLlenadoEnvase _tipoLlenadoEnvase;
    private LoteEntity _loteEntity;
    private decimal _cantidad;
    /// <summary>
    /// Starts empty so the analysis list is not null on a new entity unless the setter is given
    /// null.
    /// </summary>
    private ObservableCollection<AnaliticaValorEntity> _analiticaValores = new ObservableCollection<AnaliticaValorEntity>();
    #endregion


    public int? IdAGProductoAgricola
    {
      get => _idAGProductoAgricola;
      set
      {
        _idAGProductoAgricola = value;
        OnPropertyChanged();
      }
    }

    public TipoLlenadoEnvase TipoLlenadoEnvase
    {
      get => _tipoLlenadoEnvase;
      set
      {
        _tipoLlenadoEnvase = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Nombre del producto contenido 
    /// si son varios productos contendra los nombres de los productos separados por comas
    /// </summary>
    public string NombreGrupoProductoResultante
    {
      // Stored in _nombreAGProductoAgricola; this is the only property over that field.
      get => _nombreAGProductoAgricola;
      set
      {
        _nombreAGProductoAgricola = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Nombre Del grupo envase
    /// </summary>
    public string NombreGrupoEnvase
    {
      get => _nombreAGGrupoEnvase;
      set
      {
        _nombreAGGrupoEnvase = value;
        OnPropertyChanged();
      }
    }

    public int IdAGGrupoEnvase
    {
      get => _idAGGrupoEnvase;
      set
      {
        _idAGGrupoEnvase = value;
        OnPropertyChanged();
      }
    }

    public int? IdAGLote
    {
      get => _idAGLote;

      set
      {
        _idAGLote = value;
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
    public LoteEntity LoteEntity
    {
      get => _loteEntity;

      set
      {
        _loteEntity = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Cantidad o volumen seleccionado del producto a hacer la operacion
    /// </summary>
    public decimal Cantidad
    {
      get => _cantidad;
      set
      {
        _cantidad = value;
        OnPropertyChanged();
      }
    }


    /// <summary>
    /// Shows the group name, which stays null until NombreGrupoEnvase is set.
    /// </summary>
    public override string DisplayValue => NombreGrupoEnvase;
    public void GeneraLote(string lote)
    {
      // Null or empty text returns at once and keeps any lot already held.
      if (string.IsNullOrEmpty(lote))
      {
        return;
      }

      LoteEntity loteEntity = new LoteEntity();

      loteEntity.Lote = lote;
      // Inside this class LoteEntity here names the type, so this calls its static LoteToInt and
      // not the property of the same name.
      loteEntity.Numeracion = LoteEntity.LoteToInt(lote);
      // The generation time is taken in UTC at the moment of the call.
      loteEntity.FechaGeneracion = DateTime.UtcNow;

      // Only the lot object is replaced; IdAGLote is left as it was.
      this.LoteEntity = loteEntity;
    }
  }
}
