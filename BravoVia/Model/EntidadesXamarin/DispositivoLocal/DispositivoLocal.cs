using Rendara.StandardEntitiesBase;
using BravoVia.Model.Base;
using System;

namespace BravoVia.Model.EntidadesXamarin.DispositivoLocal
{
    /// <summary>
    /// Local record of this device, linking it to its number in the backend.
    /// </summary>
    public class DispositivoLocal : BaseItemQuatera
    {
        /// <summary>
        /// Nunmero del Dispositivo en el Backend
        /// </summary>
        public int NumeroDispositivoFrontal { get; set; }
        
        /// <summary>
        /// Nombre del Dispositivo
        /// </summary>
        public string Nombre { get; set; }
        
        /// <summary>
        /// Fecha del último acceso.
        /// </summary>
        public DateTime FechaUltimoAcceso { get; set; }

        /// <summary>
        /// Identificador hardware del dispositivo.
        /// </summary>
        public string Identificador { get; set; }
    }
}
