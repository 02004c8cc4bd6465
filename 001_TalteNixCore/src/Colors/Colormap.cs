using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalteNix.Colors
{
    /// <summary>
    /// A position along a colour scale, 0..1.
    /// </summary>
    public sealed record ParametricCoord1D(double U)
    {
        public static ParametricCoord1D NewU(double u) => new ParametricCoord1D(u);
    }

    /// <summary>
    /// One range of a colour scale, blended from its Min colour to its Max colour.
    /// </summary>
    public sealed record HueRange(HsvColor Min, HsvColor Max);

    /// <summary>
    /// Moves the data position Data of a colour scale onto the scale position Slot; positions
    /// between two shift points are moved linearly.
    /// </summary>
    public sealed record ColorShiftPoint(ParametricCoord1D Data, ParametricCoord1D Slot);

    /// <summary>
    /// Maps a scale position to a colour.
    /// </summary>
    public interface IColormap
    {
        RgbColor GetColor(ParametricCoord1D position);
    }

    /// <summary>
    /// Splits the scale evenly among its hue ranges; each range blends in the colour space.
    /// </summary>
    public class HsvLegacyColormap : IColormap
    {
        private readonly HueRange[] ranges;
        private readonly Interpolation.ColorSpace colorSpace;

        public HsvLegacyColormap(HueRange[] ranges, Interpolation.ColorSpace colorSpace)
        {
            this.ranges = ranges;
            this.colorSpace = colorSpace;
        }

        public RgbColor GetColor(ParametricCoord1D position)
        {
            double scaled = Math.Clamp(position.U, 0, 1) * ranges.Length;
            int index = Math.Min((int)scaled, ranges.Length - 1);
            return Interpolation.BlendHSV(ranges[index].Min, ranges[index].Max, scaled - index, colorSpace);
        }
    }

    /// <summary>
    /// Colours of data positions through shift points and a colour map.
    /// </summary>
    public static class ColormapToImage
    {
        /// <summary>
        /// The colour of the data position: moved onto the scale by the shift points, then looked up.
        /// </summary>
        public static RgbColor CreateColor(ParametricCoord1D data, ColorShiftPoint[] shifts, IColormap colormap)
        {
            return colormap.GetColor(ParametricCoord1D.NewU(Shift(data.U, ShiftLine(shifts))));
        }

        /// <summary>
        /// Draws the scale from left to right, with a black line at each shift point when asked;
        /// null for an empty size.
        /// </summary>
        public static WriteableBitmap CreateImage(int width, int height, bool includeRangeBreaks, ColorShiftPoint[] shifts, IColormap colormap)
        {
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            var line = ShiftLine(shifts);
            var column = new int[width];
            for (int x = 0; x < width; x++)
            {
                RgbColor color = colormap.GetColor(ParametricCoord1D.NewU(Shift(width == 1 ? 0 : (double)x / (width - 1), line)));
                column[x] = color.Alpha << 24 | color.Red << 16 | color.Green << 8 | color.Blue;
            }
            if (includeRangeBreaks)
            {
                foreach (var shift in shifts)
                {
                    column[Math.Clamp((int)Math.Round(shift.Data.U * (width - 1)), 0, width - 1)] = unchecked((int)0xFF000000);
                }
            }
            var pixels = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                Array.Copy(column, 0, pixels, y * width, width);
            }
            var image = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
            image.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), pixels, width * 4, 0);
            return image;
        }

        /// <summary>
        /// The shift points in data order, between the fixed ends (0, 0) and (1, 1).
        /// </summary>
        private static (double Data, double Slot)[] ShiftLine(ColorShiftPoint[] shifts)
        {
            return new[] { (Data: 0d, Slot: 0d) }
                .Concat(shifts.Select(s => (Data: s.Data.U, Slot: s.Slot.U)).OrderBy(p => p.Data))
                .Concat(new[] { (Data: 1d, Slot: 1d) }).ToArray();
        }

        private static double Shift(double u, (double Data, double Slot)[] points)
        {
            // Between two neighbouring points the position moves linearly.
            for (int i = 1; i < points.Length; i++)
            {
                if (u < points[i].Data)
                {
                    var (start, end) = (points[i - 1], points[i]);
                    return start.Slot + (u - start.Data) / (end.Data - start.Data) * (end.Slot - start.Slot);
                }
            }
            return points[points.Length - 1].Slot;
        }
    }
}
