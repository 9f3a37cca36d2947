/*
 * Implementers validate themselves and return the results as a sequence of strings.
 */
using BravoVia.Model.EntidadesQuatera.Escandallos;
using System.Collections.Generic;

namespace BravoVia.Model.Operaciones.EntidadQuatera.Validaciones
{
    public interface IValidationTipoEstado { 
        IEnumerable<string> Validar();
    }
}
