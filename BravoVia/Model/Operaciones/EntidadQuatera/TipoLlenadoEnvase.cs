/*
 * Three TipoLlenadoEnvase kinds; Proporcional, being zero, is the default.
 */
namespace BravoVia.Model.Operaciones.EntidadQuatera
{
    public enum TipoLlenadoEnvase
    {
        Proporcional,
        LlenadoEnvases,
        EnvaseManual
    }
}
