/*
 * Clamps a double into [min, max]; if min exceeds max, max wins.
 */
using System;

namespace BravoVia.Controls.Zoom
{
    public static class DoubleExtensions
    {
        public static double Clamp(this double self, double min, double max)
            => Math.Min(max, Math.Max(self, min));
    }
}
