/*
 * Maps configuration type keys to entity types and builds a configuration object deserialized from
 * a JSON string.
 */
using BravoVia.Model.EntidadesQuatera.Agricola.Lotes;
using BravoVia.Model.EntidadesQuatera.Base.Configuration;
using System;
using System.Collections.Generic;

namespace Rendara.Negocio.EntidadesDominio.Base.Configuration
{
    public class ConfigurationBaseFactory
    {
        public static readonly Dictionary<string, Type> ConfigurationTypeDictionary = new Dictionary<string, Type>()
        {
            { ConfigurationAgricolaBase.LOTE, typeof(ConfiguracionLoteEntity)  }
    };

        /// <summary>
        /// An unknown tipo throws KeyNotFoundException. The mapped type needs a parameterless
        /// constructor and must derive from ConfigurationBase.
        /// </summary>
        public static IConfigurationSerializable Create(string tipo ,string configuration)
        {
           return ( Activator.CreateInstance(ConfigurationTypeDictionary[tipo]) as ConfigurationBase).DeserializeJson(configuration);
        }
    }
}
