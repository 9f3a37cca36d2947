using Newtonsoft.Json;
using Rendara.StandardEntitiesBase;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Rendara.StandardEntities
{
    /// <summary>
    /// Base de las entidades de dominio: notifica cambios, se valida y se copia.
    /// </summary>
    public abstract class EntidadDominioBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Datos definibles de la entidad, que se copian tal cual de una entidad a otra.
        /// </summary>
        public string Definibles { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Mensajes de validación; sin reglas, ninguno.
        /// </summary>
        public virtual IEnumerable<string> ValidateEntity()
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Copia profunda: las colecciones de la copia no son las del original.
        /// </summary>
        public virtual object Clone()
        {
            var ajustes = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this, ajustes), GetType(), ajustes);
        }
    }

    public class EntidadDominioBaseConId : EntidadDominioBase, IEntidadDominioBaseConId
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// Entidad que puede elegirse en un buscador.
    /// </summary>
    public abstract class SearcherEntidad : EntidadDominioBaseConId, ISearcherEntidad
    {
        public virtual int? EditValue => Id;

        public abstract string DisplayValue { get; }
    }
}
