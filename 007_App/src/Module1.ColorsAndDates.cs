/*
 * Converts colour channels given as doubles into byte-based colour types, reads and writes
 * optional double entries in a native handle group, gives the current local time as an OLE
 * Automation date, and rescales bitmaps. The pointer helpers fill a caller-supplied EvsColor
 * through rgbToEvs and return that same pointer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using TalteNix.Colors;

internal partial class Module1
{
    internal static RgbColor getColor(double red, double green, double blue)
    {
        // Each channel is scaled by 255, truncated and masked to its low eight bits, so 0.5 gives
        // 127 and 1.0 gives 255.
        return new RgbColor(255,
            (byte)((uint)(red * 255d) & 255u),
            (byte)((uint)(green * 255d) & 255u),
            (byte)((uint)(blue * 255d) & 255u));
    }

    internal static unsafe EvsColor* SetRgbFromDoubles(EvsColor* color, double r, double g, double b)
    {
        // Alpha is fixed at 1 here, unlike SetArgbFromDoubles.
        RgbColor rgb = new DoubleColor(1d, r, g, b).asRgbColor();
        rgbToEvs(color, rgb);
        return color;
    }

    internal static unsafe EvsColor* SetArgbFromDoubles(EvsColor* color, double a, double r, double g, double b)
    {
        RgbColor rgb = new DoubleColor(a, r, g, b).asRgbColor();
        rgbToEvs(color, rgb);
        return color;
    }

    internal static unsafe void set_if_exists(NativeHandleStruct* group, sbyte* name, double value)
    {
        // A missing entry leaves the group unchanged.
        if (HasEntry(group, name))
        {
            SetDoubleEntry(group, name, value);
        }
    }

    internal static unsafe double get_if_exists(NativeHandleStruct* group, sbyte* name, double fallback)
    {
        if (HasEntry(group, name))
        {
            return GetDoubleEntry(group, name);
        }
        return fallback;
    }

    internal static double CurrentDate()
    {
        DateTime now = DateTime.Now;
        // Days since the OLE Automation epoch, with the time of day as the fraction.
        return now.ToOADate();
    }

    internal static Bitmap ResizeBitmap(Bitmap source, int width, int height)
    {
        Rectangle destination = new Rectangle(0, 0, width, height);
        Bitmap result = new Bitmap(width, height);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);

        using (Graphics graphics = Graphics.FromImage(result))
        using (ImageAttributes attributes = new ImageAttributes())
        {
            // SourceCopy overwrites the new bitmap's pixels instead of blending with them.
            graphics.CompositingMode = CompositingMode.SourceCopy;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            // Mirroring pixels beyond the source edges keeps the bicubic filter from blending a
            // dark or transparent fringe into the borders.
            attributes.SetWrapMode(WrapMode.TileFlipXY);
            graphics.DrawImage(source, destination, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
        }

        return result;
    }
}
