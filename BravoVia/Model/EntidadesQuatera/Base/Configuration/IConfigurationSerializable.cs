/*
 * Contract for turning a configuration object into JSON and back.
 */
namespace BravoVia.Model.EntidadesQuatera.Base.Configuration
{
    public interface IConfigurationSerializable
    {
        string SerializeJson();

        IConfigurationSerializable DeserializeJson(string json);
    }
}
