/*
 * Environment values; SinEntorno is zero and so is the default.
 */
namespace BravoVia.Model.Enumerados
{
    public enum EntornosEnum
    {
        SinEntorno = 0,
        Desarrollo = 1,
        Ensayo = 2,
        Beta = 3,
        Produccion = 4
    }
}
