/*
 * Holds fixed screen dimensions and rounds a value times a factor to the nearest int; Math.Round
 * uses banker's rounding by default, so 5 × 0.5 = 2.5 becomes 2.
 */
using System;

namespace SpeedcamApp.AndroidComponents
{
    internal static class DisplayScaling
    {
        public const int ReferenceHeight = 1136;
        public const int FullHdHeight = 1920;
        public const int ReferenceWidth = 640;
        public const int VgaWidth = 640;
        public const int VgaHeight = 480;

        public static int Scale(int value, double factor)
        {
            return Convert.ToInt32(Math.Round(Convert.ToDouble(value) * factor));
        }

        public static int Scale(double value, double factor)
        {
            return Convert.ToInt32(Math.Round(value * factor));
        }
    }
}
