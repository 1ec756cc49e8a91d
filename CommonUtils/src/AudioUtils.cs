using System;

namespace CommonUtils
{
    /// <summary>
    /// Conversion between a linear value (volume, level) and the position of a control with a
    /// logarithmic taper, both on the same 0..max scale:
    ///     position = max * ln(1 + N * value / max) / ln(1 + N)
    /// N sets the steepness of the curve (N64 for volumes, N8 for level meters); lnDivider is
    /// ln(1 + N), given precomputed as lnDivider64 and lnDivider8.
    /// </summary>
    public static class AudioUtils
    {
        public const int N64 = 64;
        public const int N8 = 8;
        public static readonly double lnDivider64 = Math.Log(1 + N64);
        public static readonly double lnDivider8 = Math.Log(1 + N8);

        public static int LinearToLogaritmic(int value, int N, double lnDivider, int max)
        {
            if (value <= 0 || max <= 0)
            {
                return 0;
            }
            if (value >= max)
            {
                return max;
            }
            return (int)Math.Round(max * Math.Log(1 + (double)N * value / max) / lnDivider);
        }

        public static int LogaritmicToLinear(int value, int N, int max)
        {
            if (value <= 0 || max <= 0)
            {
                return 0;
            }
            if (value >= max)
            {
                return max;
            }
            return (int)Math.Round(max * (Math.Pow(1 + N, (double)value / max) - 1) / N);
        }
    }
}
