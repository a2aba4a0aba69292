using System;

namespace CalvoZo.Graphical
{
    public static class Tools
    {
        /// <summary>
        /// Multiply degrees by this to get radians.
        /// </summary>
        public const double DegreeToArcMultiplier = Math.PI / 180;
    }
}
