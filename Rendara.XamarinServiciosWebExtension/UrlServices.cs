namespace Rendara.XamarinServiciosWebExtension
{
    /// <summary>
    /// Urls Servicios adicionales
    /// </summary>
    public static class UrlServices
    {
        /// <summary>
        /// Url servico envio de mail
        /// </summary>
        public const string URI_SERVICIO_MAIL = "/api/v3/comunicacion/sendemail";
    }
}
