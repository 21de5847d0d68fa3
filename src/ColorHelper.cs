using System;
using System.Drawing;

namespace SymbolLookup
{
    public static class ColorHelper
    {
        /// <summary>
        /// Moves each channel the fraction t of the way from one color to the other.
        /// </summary>
        public static Color Lerp(Color from, Color to, float t)
        {
            return Color.FromArgb(Lerp(from.A, to.A, t), Lerp(from.R, to.R, t), Lerp(from.G, to.G, t), Lerp(from.B, to.B, t));
        }

        static int Lerp(int from, int to, float t)
        {
            return (int)Math.Round(from + (to - from) * t);
        }
    }
}
