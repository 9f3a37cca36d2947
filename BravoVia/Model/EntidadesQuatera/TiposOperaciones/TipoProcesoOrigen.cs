/*
 * Origin process kinds numbered one to seven; a default zero matches no member.
 */
namespace BravoVia.Model.EntidadesQuatera.TiposOperaciones
{
    public enum TipoProcesoOrigen
    {
        SinEnvaseOrigen = 1,
        Ticket = 2,
        Envase = 3,
        Importacion = 4,
        Compra = 5,
        Regularizacion = 6,
        Recuento = 7
    }
}
