/*
 * Renders legends from LegendBuilder to raw BGRA bytes and checks where opaque pixels land. The
 * first test scans a 200 by 400 buffer for the painted extent and the ends of the colour bar. The
 * second checks that building twice gives identical bytes. The third goes the recorded-picture way
 * (GetScaleAndLabels, FillLegend, RecordLegendToPicture, RecordPictureToBytes) and checks centring
 * in a 100 by 100 bitmap.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalteNix.Colors;
using TalteNix.Presentation.DataToColor;
using TalteNix.Presentation.Legend;
using Xunit;

namespace Security.Tests.Presentation
{
    // Legends drawn with SkiaSharp into raw BGRA bytes; the WPF enums they name load from the
    // served runtime's assemblies (test.runsettings), and nothing of WPF renders.
    public class LegendTests
    {
        [Fact]
        public void ALegendAnchoredBottomRightInANonSquareViewStaysInsideWithItsBarEnds()
        {
            var datamap = Datamap.CreateDatamap(0, 100, false, false);
            datamap.ResetToDefault();
            var white = new RgbColor(255, 255, 255, 255);
            var builder = new LegendBuilder
            {
                Datamap = datamap, Orientation = Orientation.Vertical, AspectRatio = 0.1f, ScaleSize = 0.8f,
                ShowScale = true, ShowBoundary = true, BoundaryThickness = 0.005, BoundaryColor = new RgbColor(255, 128, 128, 128), TickColor = white,
                DrawLabels = true, LabelMin = true, LabelMax = true, LabelSide = Side.Right, LabelSize = 0.075f, LabelXOffset = 0.02f,
                LabelColor = white, LabelHorzAlign = HorizontalAlignment.Left, LabelVertAlign = VerticalAlignment.Top,
                Title = "Depth", TitleSide = Side.Top, TitleSize = 0.05f, TitleColor = white,
                AnchorPosition = 4, HorizontalPosition = 0.05, VerticalPosition = 0.05, ViewWidth = 200, ViewHeight = 400,
            };
            builder.TypeInLabels.AddRange(new[] { "0", "50", "100" });

            // The scan below treats the result as ViewWidth × ViewHeight pixels of four bytes
            // each, in rows of 200.
            byte[] pixels = builder.BuildLegendToBytesFromProperties();

            // BGRA: the painted extent, and the topmost and lowest strongly coloured pixels (the bar).
            int right = 0, bottom = 0, top = -1, low = -1;
            // Pixel index i / 4 gives the column as the remainder by 200 and the row as the
            // quotient.
            for (int i = 0; i < pixels.Length; i += 4)
            {
                // Alpha is zero where nothing was painted.
                if (pixels[i + 3] == 0) continue;
                (int x, int y) = (i / 4 % 200, i / 4 / 200);
                (right, bottom) = (Math.Max(right, x), Math.Max(bottom, y));
                // A blue and red byte differing by more than 150 marks a saturated bar pixel,
                // which excludes the grey boundary and the white text. The first such pixel in
                // scan order is the topmost, and the last is the lowest.
                if (Math.Max(pixels[i], pixels[i + 2]) - Math.Min(pixels[i], pixels[i + 2]) > 150)
                {
                    if (top < 0) top = i;
                    low = i;
                }
            }
            // Right and bottom edges land on the 5 % margin of each axis, the lowest label included.
            Assert.InRange(right, 180, 190);
            Assert.InRange(bottom, 360, 380);
            // In BGRA, index + 2 is red and index + 0 is blue.
            Assert.True(pixels[top + 2] > 200 && pixels[top] < 60, "red at the top of the bar");
            Assert.True(pixels[low] > 200 && pixels[low + 2] < 60, "blue at the bottom of the bar");
        }

        [Fact]
        public void AGeologyLegendBuiltTwiceFromOneBuilderIsDrawnTheSameWay()
        {
            var datamap = Datamap.CreateDatamap(0, 100, false, false);
            datamap.ResetToDefault();
            var builder = new LegendBuilder
            {
                Datamap = datamap, Orientation = Orientation.Vertical, AspectRatio = 0.2f, ScaleSize = 0.8f, ShowScale = true, BoundaryColor = new RgbColor(255, 128, 128, 128),
                Title = "Rock", TitleSize = 0.05f, TitleColor = new RgbColor(255, 255, 255, 255), AnchorPosition = 4, ViewWidth = 100, ViewHeight = 100,
            };
            builder.GeologyStrings.AddRange(new[] { "0|Sand", "100|Clay" });

            // xUnit compares the two byte arrays element by element.
            Assert.Equal(builder.BuildLegendToBytesFromProperties(), builder.BuildLegendToBytesFromProperties());
            Assert.False(builder.Flip);
        }

        [Fact]
        public void ARecordedLegendIsCentredInTheBitmapItIsCopiedTo()
        {
            var grey = new RgbColor(255, 128, 128, 128);
            var builder = new LegendBuilder
            {
                Datamap = Datamap.CreateDatamap(0, 100, false, false), Orientation = Orientation.Vertical, AspectRatio = 0.2f, ShowScale = true,
                BoundaryColor = grey, TickColor = grey, Title = "", TitleColor = grey,
            };
            var (scale, labels) = builder.GetScaleAndLabels();
            var legend = builder.FillLegend(scale, labels);
            legend.RecordLegendToPicture();
            // The recorded picture is replayed into a fresh 100 by 100 buffer.
            byte[] pixels = legend.RecordPictureToBytes(100, 100);

            // The 0.2 by 1 legend becomes about 20 by 100 pixels in the middle of the bitmap.
            var columns = Enumerable.Range(0, 100 * 100).Where(p => pixels[p * 4 + 3] != 0).Select(p => p % 100).ToList();
            // About 20 columns wide and centred on 50 means roughly 40 to 60, with slack for the
            // boundary and antialiasing.
            Assert.InRange(columns.Min(), 35, 45);
            Assert.InRange(columns.Max(), 55, 65);
        }
    }
}
