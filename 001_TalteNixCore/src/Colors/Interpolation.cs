using System;

namespace TalteNix.Colors
{
    /// <summary>
    /// Blends two colours in HSV (hue taken linearly, not round the circle) or in Oklab.
    /// </summary>
    public static class Interpolation
    {
        public enum ColorSpace
        {
            Hsv,
            Oklab
        }

        /// <summary>
        /// In Oklab mode the HSV inputs only pass through RGB, so their hue takes no part in the
        /// path.
        /// </summary>
        public static RgbColor BlendHSV(HsvColor from, HsvColor to, double t, ColorSpace colorSpace)
        {
            if (colorSpace == ColorSpace.Oklab)
            {
                return BlendOklab(Convert.HSVToRGB(from), Convert.HSVToRGB(to), t);
            }
            // Hue is lerped as a plain number, so going from 350 to 10 passes 180 at t 0.5. t is
            // not clamped, so values past either end are limited only by ToByte.
            return Convert.HSVToRGB(new HsvColor(Lerp(from.Alpha, to.Alpha, t), Lerp(from.Hue, to.Hue, t), Lerp(from.Sat, to.Sat, t), Lerp(from.Val, to.Val, t)));
        }

        public static RgbColor BlendRGB(RgbColor from, RgbColor to, double t, ColorSpace colorSpace)
        {
            if (colorSpace == ColorSpace.Oklab)
            {
                return BlendOklab(from, to, t);
            }
            // Greys convert with hue 0, so a blend starting from grey sweeps its hue out of 0.
            return BlendHSV(Convert.RGBToHSV(from), Convert.RGBToHSV(to), t, ColorSpace.Hsv);
        }

        private static double Lerp(double from, double to, double t) => from + (to - from) * t;

        private static RgbColor BlendOklab(RgbColor from, RgbColor to, double t)
        {
            var a = ToOklab(from);
            var b = ToOklab(to);
            var (red, green, blue) = FromOklab(Lerp(a.L, b.L, t), Lerp(a.A, b.A, t), Lerp(a.B, b.B, t));
            // Alpha stays in byte units through the lerp and is divided by 255 because ToByte
            // takes 0 to 1.
            return new RgbColor(Convert.ToByte(Lerp(from.Alpha, to.Alpha, t) / 255), Convert.ToByte(red), Convert.ToByte(green), Convert.ToByte(blue));
        }

        // The Oklab conversions over linear sRGB, as published with the colour space.
        private static (double L, double A, double B) ToOklab(RgbColor color)
        {
            double r = ToLinear(color.Red), g = ToLinear(color.Green), b = ToLinear(color.Blue);
            double l = Math.Cbrt(0.4122214708 * r + 0.5363325363 * g + 0.0514459929 * b);
            double m = Math.Cbrt(0.2119034982 * r + 0.6806995451 * g + 0.1073969566 * b);
            double s = Math.Cbrt(0.0883024619 * r + 0.2817188376 * g + 0.6299787005 * b);
            return (0.2104542553 * l + 0.7936177850 * m - 0.0040720468 * s,
                    1.9779984951 * l - 2.4285922050 * m + 0.4505937099 * s,
                    0.0259040371 * l + 0.7827717662 * m - 0.8086757660 * s);
        }

        private static (double R, double G, double B) FromOklab(double lightness, double a, double b)
        {
            // Cubing undoes the Cbrt applied in ToOklab.
            double l = Math.Pow(lightness + 0.3963377774 * a + 0.2158037573 * b, 3);
            double m = Math.Pow(lightness - 0.1055613458 * a - 0.0638541728 * b, 3);
            double s = Math.Pow(lightness - 0.0894841775 * a - 1.2914855480 * b, 3);
            // Colours outside the sRGB gamut come out below 0 or above 1 here, and ToByte clamps
            // them.
            return (ToGamma(4.0767416621 * l - 3.3077115913 * m + 0.2309699292 * s),
                    ToGamma(-1.2684380046 * l + 2.6097574011 * m - 0.3413193965 * s),
                    ToGamma(-0.0041960863 * l - 0.7034186147 * m + 1.7076147010 * s));
        }

        private static double ToLinear(byte channel)
        {
            double c = channel / 255d;
            return c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }

        private static double ToGamma(double c) => c <= 0.0031308 ? 12.92 * c : 1.055 * Math.Pow(c, 1 / 2.4) - 0.055;
    }
}
