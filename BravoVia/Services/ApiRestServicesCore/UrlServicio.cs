/*
 * Maps each TipoUrlServicio value to a relative REST path string. GetUrlServicio groups the enum
 * values with switch fall-through and hands each group to a private helper. The helper picks the
 * exact path and throws ArgumentException for any value outside the group it handles. Its result
 * is run once more through string.Format with the invariant culture before being returned. Every
 * method is static and shares no state, so the same value always yields the same path.
 */
using System;
using System.Globalization;

namespace BravoVia.Services.ApiRestServicesCore
{
    public class UrlServicio
    {
        /// <summary>
        /// Single public entry point. A value has to appear both in a case group here and in the
        /// matching helper's switch, otherwise an ArgumentException is thrown from one level or the
        /// other.
        /// </summary>
        public static string GetUrlServicio(TipoUrlServicio servicio)
        {
            // Stays null when the value matches no case below, which the check after the switch
            // turns into an exception.
            string urlServicio = null;

            // Each group's members must match the cases its helper accepts, because a value listed
            // here but missing from the helper falls into that helper's default and throws.
            switch (servicio)
            {
                case TipoUrlServicio.Login:
                case TipoUrlServicio.LogOut:
                case TipoUrlServicio.TokenUsuario:
                case TipoUrlServicio.GetEntornoSuscripcion:
                    urlServicio = GetUrlSeguridad(servicio);
                    break;

                case TipoUrlServicio.SaveDipositivoLocal:
                    urlServicio = GetUrlDipositivosLocales(servicio);
                    break;

                case TipoUrlServicio.Areas:
                case TipoUrlServicio.EnvasesSeccion:
                case TipoUrlServicio.LocalizacionBySeccion:
                    urlServicio = GetUrlAreas(servicio);
                    break;

                case TipoUrlServicio.FichaEnvase:
                case TipoUrlServicio.Operaciones:
                case TipoUrlServicio.OperacionesBuscar:
                case TipoUrlServicio.BuscarEnvase:
                case TipoUrlServicio.Lote:
                case TipoUrlServicio.Envase:
                    urlServicio = GetUrlFichaEnvase(servicio);
                    break;

                case TipoUrlServicio.RegistroOperacion:
                case TipoUrlServicio.Almacenes:
                case TipoUrlServicio.ProductoServicio:
                case TipoUrlServicio.Compras:
                case TipoUrlServicio.Ventas:
                case TipoUrlServicio.ProductoResultante:
                case TipoUrlServicio.ProductosAgricolas:
                case TipoUrlServicio.ProductoServicioBuscar:
                case TipoUrlServicio.Producto:
                case TipoUrlServicio.VentaEnvaseById:
                case TipoUrlServicio.CompraEnvaseById:
                case TipoUrlServicio.GetNextOperaciones:
                    urlServicio = GetUrlRegistroOperacion(servicio);
                    break;

                case TipoUrlServicio.Personas:
                    urlServicio = GetUrlPersonas(servicio);
                    break;

                case TipoUrlServicio.BuscarRecurso:
                case TipoUrlServicio.Recursos:
                case TipoUrlServicio.RecursoPersona:
                    urlServicio = GetUrlRecursos(servicio);
                    break;
                // Both values reach the same helper and come back with the identical path
                // "/api/v3/tipooperaciones".
                case TipoUrlServicio.TiposOperaciones:
                case TipoUrlServicio.TipoOperacion:
                    urlServicio = GetUrlTipoOperacion(servicio);
                    break;

                case TipoUrlServicio.Escandallo:
                    urlServicio = GetUrlEscandallo(servicio);
                    break;
            }

            // Every helper returns a non-empty literal for the values it accepts, so this test
            // only fails when the switch above left the URL null.
            if (!string.IsNullOrEmpty(urlServicio))
            {
                // The path is used as a format string with no arguments, so it comes back
                // unchanged. A literal brace added to a path would be parsed as a placeholder here
                // and raise FormatException.
                return string.Format(CultureInfo.InvariantCulture, urlServicio);
            }

            // nameof(servicio) is passed as the message argument, so the exception text is the
            // word "servicio".
            throw new ArgumentException(nameof(servicio));
        }

        /// <summary>
        /// Accepts only Escandallo and returns "/api/v3/escandallos". The interpolated string holds
        /// no placeholders, so Format returns it as it is.
        /// </summary>
        private static string GetUrlEscandallo(TipoUrlServicio servicio)
        {
            string urlServicio = "/api/v3/escandallos";

            if (servicio == TipoUrlServicio.Escandallo)
            {
                return string.Format($"{urlServicio}");
            }

            throw new ArgumentException(nameof(servicio));
        }

        private static string GetUrlTipoOperacion(TipoUrlServicio servicio)
        {
            // Both accepted cases below return this same base path with nothing appended.
            var urlServicio = "/api/v3/tipooperaciones";
            switch (servicio)
            {
                case TipoUrlServicio.TiposOperaciones:
                    return string.Format($"{urlServicio}");
                case TipoUrlServicio.TipoOperacion:
                    return string.Format($"{urlServicio}");
                default:
                    throw new ArgumentException(nameof(servicio));
            }
        }

        /// <summary>
        /// All three paths live under "/api/v3/recursos": the bare collection, then the "persona"
        /// and "buscar" sub-paths.
        /// </summary>
        private static string GetUrlRecursos(TipoUrlServicio servicio)
        {
            switch (servicio)
            {
                case TipoUrlServicio.Recursos:
                    return string.Format("/api/v3/recursos");

                case TipoUrlServicio.RecursoPersona:
                    return string.Format("/api/v3/recursos/persona");

                case TipoUrlServicio.BuscarRecurso:
                    return string.Format("/api/v3/recursos/buscar");

                default:
                    throw new ArgumentException(nameof(servicio));
            }
        }

        private static string GetUrlPersonas(TipoUrlServicio servicio)
        {
            // The interpolation only copies the template, so "{0}" survives into string.Format,
            // which fills it with "lessInfo" to give "/api/v3/personas/lessInfo".
            string urlservicio = "/api/v3/personas/{0}";

            if (servicio == TipoUrlServicio.Personas)
            {
                return string.Format($"{urlservicio}", "lessInfo");
            }

            throw new ArgumentException(nameof(servicio));
        }

        /// <summary>
        /// Handles the largest group, twelve values spread across operation, warehouse, product,
        /// purchase and sale endpoints, all under "/api/v3".
        /// </summary>
        private static string GetUrlRegistroOperacion(TipoUrlServicio servicio)
        {
            switch (servicio)
            {
                case TipoUrlServicio.RegistroOperacion:
                    return string.Format($"/api/v3/operaciones");

                case TipoUrlServicio.Almacenes:
                    return string.Format($"/api/v3/almacen");

                // ProductoServicio and Producto further down both resolve to
                // "/api/v3/productoServicio".
                case TipoUrlServicio.ProductoServicio:
                    return string.Format($"/api/v3/productoServicio");

                case TipoUrlServicio.Compras:
                    return string.Format("/api/v3/operacionCompra/compraEnvase");

                case TipoUrlServicio.Ventas:
                    return string.Format("/api/v3/operacionVenta/envaseVenta");

                // ProductoResultante resolves to the "buscar" sub-path of the same base that
                // ProductosAgricolas uses.
                case TipoUrlServicio.ProductoResultante:
                    return string.Format("/api/v3/productosagricolas/buscar");

                case TipoUrlServicio.ProductoServicioBuscar:
                    return string.Format("/api/v3/productoServicio/getProductosBuscador");

                case TipoUrlServicio.ProductosAgricolas:
                    return string.Format("/api/v3/productosagricolas");

                case TipoUrlServicio.Producto:
                    return string.Format("/api/v3/productoServicio");

                case TipoUrlServicio.VentaEnvaseById:
                    return string.Format("/api/v3/operacionVenta/envaseVentaById");

                case TipoUrlServicio.CompraEnvaseById:
                    return string.Format("/api/v3/operacionCompra/compraEnvaseById");
                case TipoUrlServicio.GetNextOperaciones:
                    return string.Format("/api/v3/operaciones/getnextoperaciones");

                default:
                    throw new ArgumentException(nameof(servicio));
            }
        }

        /// <summary>
        /// Returns paths for container records, container searches and operation searches, plus
        /// "getlote" under "/api/v3/operaciones".
        /// </summary>
        private static string GetUrlFichaEnvase(TipoUrlServicio servicio)
        {
            switch (servicio)
            {
                case TipoUrlServicio.FichaEnvase:
                    return string.Format("/api/v3/fichaenvase");

                case TipoUrlServicio.Operaciones:
                    return string.Format($"/api/v3/operacionenvase/buscar/envase");

                case TipoUrlServicio.OperacionesBuscar:
                    return string.Format("/api/v3/operaciones/buscar");

                case TipoUrlServicio.BuscarEnvase:
                    return string.Format("/api/v3/envases/buscar");

                case TipoUrlServicio.Lote:
                    return string.Format("/api/v3/operaciones/getlote");

                case TipoUrlServicio.Envase:
                    return string.Format("/api/v3/envases");

                default:
                    throw new ArgumentException(nameof(servicio));
            }
        }

        private static string GetUrlDipositivosLocales(TipoUrlServicio servicio)
        {
            // Unlike most paths, this one sits under "/api/v2". The "{0}" is filled with
            // "saveDispositivoLocal", giving "/api/v2/dispositivos/saveDispositivoLocal".
            string urlservicio = "/api/v2/dispositivos/{0}";

            if (servicio == TipoUrlServicio.SaveDipositivoLocal)
            {
                return string.Format($"{urlservicio}", "saveDispositivoLocal");
            }

            throw new ArgumentException(nameof(servicio));
        }

        private static string GetUrlSeguridad(TipoUrlServicio servicio)
        {
            // Every security endpoint shares this "/api/v2" template, and the case picks the
            // segment that fills "{0}".
            string urlservicio = "/api/v2/seguridadinternet/{0}";

            switch (servicio)
            {
                case TipoUrlServicio.Login:
                    // The segment keeps its trailing question mark, so the result
                    // "/api/v2/seguridadinternet/login?" already opens a query string; LogOut
                    // below does the same.
                    return string.Format($"{urlservicio}", "login?");

                case TipoUrlServicio.LogOut:
                    return string.Format($"{urlservicio}", "logout?");

                case TipoUrlServicio.TokenUsuario:
                    return string.Format($"{urlservicio}", "tokenUsuarioTpv");
                case TipoUrlServicio.GetEntornoSuscripcion:
                    return string.Format($"{urlservicio}", "GetEntornoSuscripcion");

                default:
                    throw new ArgumentException(nameof(servicio));
            }
        }

        /// <summary>
        /// Returns the area list, the container search by section and the location lookup by
        /// section. Two of these paths sit under "/api/v3/areas" and one under "/api/v3/envases".
        /// </summary>
        private static string GetUrlAreas(TipoUrlServicio servicio)
        {
            switch (servicio)
            {
                case TipoUrlServicio.Areas:
                    return string.Format("/api/v3/areas");

                case TipoUrlServicio.EnvasesSeccion:
                    return string.Format("/api/v3/envases/buscar/seccion");

                case TipoUrlServicio.LocalizacionBySeccion:
                    return string.Format("/api/v3/areas/getlocalizacionbyseccion");

                default:
                    throw new ArgumentException(nameof(servicio));
            }
        }
    }
}
