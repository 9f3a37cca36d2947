namespace BravoVia.Helpers
{
    public class RestUtils
    {
        // Estas constantes nos ayudan a usar diferentes restApi
        // en el emulador o a traves de wifi con ip local o acceder 
        // a través de internet a una dirección publica en la nube.
        public const string SERVER = "http://localhost/Servicios.Mobile";
        /// <summary>
        /// The production, beta, test and development addresses line up with the subscription
        /// environments. Only the test and development ones end with a slash, so joining paths must
        /// allow for both forms.
        /// </summary>
        public const string SERVER_PRODUCCION = "https://produccion.example";
        public const string SERVER_BETA = "https://beta.example";
        public const string SERVER_ENSAYO = "https://ensayo.example/";
        public const string SERVER_DESARROLLO = "https://desarrollo.example/";

        /// <summary>
        /// App version as a fixed string.
        /// </summary>
        public const string VERSION_APP = "2.3.1";

    }
}
