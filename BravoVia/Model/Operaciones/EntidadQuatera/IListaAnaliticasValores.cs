using BravoVia.Model.EntidadesQuatera.Analiticas;
using System.Collections.ObjectModel;

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
    /// <summary>
    /// Nos indica si la clase tiene una lista de Analiticas que se usará
    /// </summary>
    public interface IListaAnaliticasValores
    {
        /// <summary>
        /// Analytic values of the entity, as a collection that raises change notifications to the
        /// bound views.
        /// </summary>
        ObservableCollection<AnaliticaValorEntity> AnaliticaValores { get; set; }
    }
}
