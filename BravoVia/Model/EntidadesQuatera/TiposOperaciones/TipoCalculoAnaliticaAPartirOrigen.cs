namespace BravoVia.Model.EntidadesQuatera.TiposOperaciones
{
    /// <summary>
    /// How the analytics of the result are derived from the origin products.
    /// </summary>
    public enum TipoCalculoAnaliticaAPartirOrigen
    {
        /// <summary>
        /// Suma las analiticas del producto de origen
        /// </summary>
        Sum,
        /// <summary>
        /// Calcula la media de las analiticas del producto de origen
        /// </summary>
        Avg,
        /// <summary>
        /// Selecciona el máximo de las analiticas del producto de origen
        /// </summary>
        Max,
        /// <summary>
        /// Selecciona el mínimo de las analiticas del producto de origen
        /// </summary>
        Min,
        /// <summary>
        /// Las analiticas son especificadas en un link, no se calculan
        /// </summary>
        SinEspecificar
    }
}
