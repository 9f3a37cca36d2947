/*
 * Four cost kinds, unnumbered, so UPC is 0 and Manual 3.
 */
namespace BravoVia.Model.EntidadesQuatera.Almacen.Movimientos
{
    public enum TipoCosteEnum { UPC, PPC, PMP, Manual }
}
