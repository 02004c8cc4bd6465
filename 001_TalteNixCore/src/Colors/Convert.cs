using System;

namespace TalteNix.Colors
{
    /// <summary>
    /// Conversions between the colour models.
    /// </summary>
    public static class Convert
    {
        public static RgbColor HSVToRGB(HsvColor color)
        {
            // C# % keeps the sign of the dividend, so adding 360 and taking % again maps any hue
            // into [0, 360) before it is split into six 60-degree sectors. For example, -30
            // becomes 330, which is sector 5.5.
            double hue = ((color.Hue % 360) + 360) % 360 / 60;
            double chroma = color.Val * color.Sat;
            double x = chroma * (1 - System.Math.Abs(hue % 2 - 1));
            double m = color.Val - chroma;
            (double r, double g, double b) = (int)hue switch
            {
                0 => (chroma, x, 0d),
                1 => (x, chroma, 0d),
                2 => (0d, chroma, x),
                3 => (0d, x, chroma),
                4 => (x, 0d, chroma),
                _ => (chroma, 0d, x),
            };
            return new RgbColor(ToByte(color.Alpha), ToByte(r + m), ToByte(g + m), ToByte(b + m));
        }

        public static HsvColor RGBToHSV(RgbColor color)
        {
            double r = color.Red / 255d, g = color.Green / 255d, b = color.Blue / 255d;
            double max = System.Math.Max(r, System.Math.Max(g, b));
            double delta = max - System.Math.Min(r, System.Math.Min(g, b));
            double hue = delta == 0 ? 0
                : max == r ? 60 * ((g - b) / delta)
                : max == g ? 60 * ((b - r) / delta + 2)
                : 60 * ((r - g) / delta + 4);
            // Black (max 0) gets saturation 0 so that nothing is divided by zero. A negative hue
            // from the red branch wraps, e.g. -30 becomes 330.
            return new HsvColor(color.Alpha / 255d, hue < 0 ? hue + 360 : hue, max == 0 ? 0 : delta / max, max);
        }

        public static RgbColor MediaToRGB(System.Windows.Media.Color color) => new RgbColor(color.A, color.R, color.G, color.B);

        public static System.Windows.Media.Color RGBToMedia(RgbColor color) => System.Windows.Media.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);

        /// <summary>
        /// Out-of-range channels saturate at 0 or 255. Math.Round sends halves to the even
        /// neighbour, so 0.5 gives 127.5 and then 128, while 0.3 gives 76.5 and then 76.
        /// </summary>
        internal static byte ToByte(double channel) => (byte)System.Math.Round(System.Math.Clamp(channel, 0, 1) * 255);
    }
}
