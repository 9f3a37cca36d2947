/*
 * Five tab values, with OPERACION first at zero as the default.
 */
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.ViewModels.Planificacion;

namespace BravoVia.ViewModels.Planificacion
{
    public enum RegistroTabsEnum { OPERACION, ORIGEN, DESTINO, RECURSO, PRODUCTO }
}
