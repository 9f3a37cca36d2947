/*
 * Names the web service calls, from Login, LogOut and TokenUsuario through lookups and searches to
 * TipoOperacion and Escandallo. No member has an explicit value, so each takes its position from
 * zero, and inserting or reordering members changes any stored numbers.
 */
namespace BravoVia.Services.ApiRestServicesCore
{
    public enum TipoUrlServicio
    {
        Login,
        LogOut,
        TokenUsuario,
        GetEntornoSuscripcion,
        SaveDipositivoLocal,
        Areas,
        EnvasesSeccion,
        LocalizacionBySeccion,
        FichaEnvase,
        Operaciones,
        OperacionesBuscar,
        BuscarEnvase,
        Lote,
        Envase,
        BuscarRecurso,
        RegistroOperacion,
        Almacenes,
        ProductoServicio,
        Compras,
        Ventas,
        ProductoResultante,
        ProductosAgricolas,
        ProductoServicioBuscar,
        Producto,
        Recursos,
        VentaEnvaseById,
        CompraEnvaseById,
        GetNextOperaciones,
        Personas,
        RecursoPersona,
        TiposOperaciones,
        TipoOperacion,
        Escandallo
    }
}
