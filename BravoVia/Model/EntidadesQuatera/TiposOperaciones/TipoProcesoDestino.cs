/*
 * Destination process kinds numbered from one; zero matches no member.
 */
namespace BravoVia.Model.EntidadesQuatera.TiposOperaciones
{
    public enum TipoProcesoDestino
    {
        Envase = 1,
        Almacen = 2,
        Venta = 3
    }
}
