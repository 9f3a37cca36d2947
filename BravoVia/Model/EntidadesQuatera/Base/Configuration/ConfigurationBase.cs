using Rendara.StandardEntities;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BravoVia.Model.EntidadesQuatera.Base.Configuration
{
    /// <summary>
    /// Base class for configuration entities. Each subclass serialises itself to JSON and builds an
    /// instance back from a JSON string.
    /// </summary>
    [Serializable]
    [DataContract()]
    public abstract class ConfigurationBase : EntidadDominioBase, IConfigurationSerializable
    {
        #region Constructor
        public ConfigurationBase() : base()
        {


        }
        #endregion

        #region Métodos override.
        /// <summary>
        /// Deserializa el string JSON que se le pasa como parámetro.
        /// </summary>
        public abstract IConfigurationSerializable DeserializeJson(string json);
        /// <summary>
        /// Serializa el objeto a Json y lo devuelve en forma de string.
        /// </summary>
        public abstract string SerializeJson();
        #endregion

    }
}
