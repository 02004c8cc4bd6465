/*
 * Turns a flat set of legend settings into a drawn colour legend. GetScaleAndLabels picks one of
 * three paths (geology or texture blocks, contour blocks or gradient, or a continuous gradient)
 * and returns a LegendScale with its label strings. FillLegend copies the settings, scale and
 * labels into a Legend, and RenderLegendToCanvas records that legend as a picture and places it on
 * a Skia canvas using ScaleSize, the anchor corner and the position fractions. Both Build methods
 * run these three steps in that order; one returns raw pixels and the other an SVG string.
 * GetScaleAndLabels may fill GeologyStrings from the texture keys, so later calls see that state.
 */
using TalteNix.Colors;
using TalteNix.Presentation.DataToColor;
using TalteNix.Presentation.Utilities;
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TalteNix.Presentation.Legend
{
    /// <summary>
    /// Every setting is a plain property read at build time, so all values must be set before a
    /// Build method or GetScaleAndLabels is called.
    /// </summary>
    public class LegendBuilder
    {
        /// <summary>
        /// Formats the values being passed in. An implementor of this interface
        /// should do the following:
        /// -At min, should encapsulate any value of a center constructed scale in parentheses,
        ///     showing it is an estimate. Not of as much a priority at max, if the
        ///     implementor so chooses, it can be ignored. The two functions
        ///     with min/max isMin/isMax follow the same rule.
        /// -Prepend <, >, etc to values so the value is a bound, not exact
        /// -Maybe it doesn't want to show some of the values?
        /// -Prepend PrependMax and PrependMin depending on if it is Max or Min with ! after
        /// </summary>
        public interface ILegendValueFormatter
        {
            /// <summary>
            /// GetLabelsFromData calls this once per value, with isMin true only for the first
            /// value and isMax true only for the last; a single value gets both flags.
            /// </summary>
            string FormatValue(double value, bool isMin, bool isMax);
            string FormatValue(string value, bool isMin, bool isMax);
            /// <summary>
            /// GetCenteredLabelsFromData passes the formatted bounds of one band, flagging the
            /// first band as min and the last as max.
            /// </summary>
            string FormatCenteredValues(string minValue, string maxValue, bool isMin, bool isMax);
        }

        /// <summary>
        /// When true, continuous values are spaced evenly in log10 space between DataMin and
        /// DataMax and turned back into real values with 10^v.
        /// </summary>
        public bool DataIsLogProcessed { get; set; }

        public bool CenteredLabels { get; set; }
        public bool Flip { get; set; }
        public bool ShowTicks { get; set; }
        public bool LabelByData { get; set; }
        public bool UseLogFormatting { get; set; }
        /// <summary>
        /// On the contour path, draws a gradient with a tick at each contour instead of colour
        /// blocks; it takes precedence over SizeEqually.
        /// </summary>
        public bool ForceGrad { get; set; }
        /// <summary>
        /// On the contour path without ForceGrad, gives every band the same size instead of a size
        /// proportional to its share of the data range.
        /// </summary>
        public bool SizeEqually { get; set; }
        public bool ShowScale { get; set; }
        public bool ShowBoundary { get; set; }
        public bool AntialiasText { get; set; }
        public bool TitleBold { get; set; }
        public bool TitleItalic { get; set; }
        public bool DrawLabels { get; set; }
        public bool LabelMin { get; set; }
        public bool LabelMax { get; set; }
        public bool LabelBold { get; set; }
        public bool LabelItalic { get; set; }
        /// <summary>
        /// Supplies DataMin, DataMax, Log and the colours; the contour and continuous paths read it
        /// directly.
        /// </summary>
        public Datamap Datamap { get; set; }
        public double TickThickness { get; set; }
        public double GapSize { get; set; }
        public double BoundaryThickness { get; set; }

        /// <summary>
        /// Represents a fraction of the view width
        /// </summary>
        public double HorizontalPosition { get; set; }

        /// <summary>
        /// Represents a fraction of the view height
        /// </summary>
        public double VerticalPosition { get; set; }
        public float ScaleSize { get; set; }
        public float AspectRatio { get; set; }
        public float TextureXScale { get; set; }
        public float TextureYScale { get; set; }
        public float TitleSize { get; set; }
        public float TitleXOffset { get; set; }
        public float TitleYOffset { get; set; }
        public float LabelSize { get; set; }
        public float LabelXOffset { get; set; }
        public float LabelAngle { get; set; }
        public float LabelYOffset { get; set; }
        public HorizontalAlignment LabelHorzAlign { get; set; }
        public HorizontalAlignment TitleHorzAlign { get; set; }
        public int NumDecimals { get; set; }
        public int PrecisionDetermination { get; set; }
        public int ThresholdForZeroDecimals { get; set; }
        /// <summary>
        /// Number of gaps for continuous labels built from data; it yields NumIntervals + 1 values.
        /// </summary>
        public int NumIntervals { get; set; }
        /// <summary>
        /// Chooses the colour of a contour band: 0 uses its lower bound, 2 its upper bound, and any
        /// other value its midpoint.
        /// </summary>
        public int ContourColorOption { get; set; }

        /// <summary>
        /// Only used in log centered scales where the datamap is also Log (Unprocessed)
        /// </summary>
        public int LabelsPerDecade { get; set; }

        /// <summary>
        /// An integer indicating which corner of the legend's bounding rectangle should be anchored at (Horizontal,Vertical) on the view.
        /// 1 means top right, 2 means top left, 3 means bottom left, 4 means bottom right, 5 means center top, 6 means center left, 7 means center bottom, 8 means center right
        /// </summary>
        public int AnchorPosition { get; set; }
        public int ViewWidth { get; set; }
        public int ViewHeight { get; set; }
        public Orientation Orientation { get; set; }
        public RgbColor TickColor { get; set; }
        public RgbColor BoundaryColor { get; set; }
        public RgbColor TitleColor { get; set; }
        public RgbColor LabelColor { get; set; }
        public Side LabelSide { get; set; }
        public Side TitleSide { get; set; }
        public ILegendValueFormatter Formatter { get; set; }
        /// <summary>
        /// When non-empty and no geology input is set, this selects the contour path; the first
        /// element is compared with DataMin and the last with DataMax.
        /// </summary>
        public List<double> Contours { get; } = new List<double>();
        public string SelectedFormat { get; set; }
        public string TitleFontName { get; set; }
        public string LabelFontName { get; set; }
        public string Title { get; set; }
        public VerticalAlignment LabelVertAlign { get; set; }
        public VerticalAlignment TitleVertAlign { get; set; }
        /// <summary>
        /// An entry may take the form "number|label": the text after the first '|' becomes the
        /// label. When the first entry contains '|', the part before the '|' in each entry is
        /// parsed as the colour value.
        /// </summary>
        public List<string> GeologyStrings { get; } = new List<string>();
        /// <summary>
        /// These labels are used whenever LabelByData is false, and their count sets how many tick
        /// values the continuous path makes.
        /// </summary>
        public List<string> TypeInLabels { get; } = new List<string>();
        /// <summary>
        /// FillLegend puts these before the first and last labels when there are at least two
        /// labels.
        /// </summary>
        public string PrependMin { get; set; } = string.Empty;
        public string PrependMax { get; set; } = string.Empty;
        public Dictionary<string, Bitmap> Textures { get; set; }

        /// <summary>
        /// Renders into a ViewWidth by ViewHeight BGRA premultiplied bitmap. No target rectangle is
        /// passed, so the canvas clip bounds, which cover the whole bitmap, become the destination.
        /// </summary>
        public byte[] BuildLegendToBytesFromProperties()
        {
            var scaleLabels = GetScaleAndLabels();
            var originalScale = scaleLabels.Item1;
            var labels = scaleLabels.Item2;
            var legend = FillLegend(originalScale, labels);

            // Create an SkBitmap and an SKCanvas to draw with.
            var imageInfo = new SKImageInfo()
            {
                ColorType = SKColorType.Bgra8888,
                Height = ViewHeight,
                Width = ViewWidth,
                AlphaType = SKAlphaType.Premul
            };

            var bitmap = new SKBitmap(imageInfo);
            var canvas = new SKCanvas(bitmap);

            // No target rectangle is passed here, so the legend is laid out against the whole
            // bitmap.
            RenderLegendToCanvas(legend, ref canvas);

            return bitmap.Bytes;
        }

        /// <summary>
        /// The SVG canvas is a fixed 300 by 300 and the legend is mapped into the 100..200 square
        /// inside it.
        /// </summary>
        public string BuildLegendToSvgFromProperties()
        {
            var scaleLabels = GetScaleAndLabels();
            var originalScale = scaleLabels.Item1;
            var labels = scaleLabels.Item2;
            var legend = FillLegend(originalScale, labels);

            var myStream = new MemoryStream();
            var canvas = SKSvgCanvas.Create(SKRect.Create(300, 300), myStream);
            try
            {
                RenderLegendToCanvas(legend, ref canvas, new SKRect(100, 100, 200, 200));
            }
            finally
            {
                // Disposing the SVG canvas finishes the document written to the stream, so it has
                // to happen before the stream is read.
                canvas.Dispose();
            }
            // Writing left the position at the end; rewinding lets the reader return the whole SVG
            // text.
            myStream.Position = 0;
            var sr = new StreamReader(myStream);
            return sr.ReadToEnd();
        }

        /// <summary>
        /// Copies the builder's settings into a new Legend. With geology strings or textures, Flip
        /// is inverted and centered labels are forced on the Legend only, leaving the builder's own
        /// properties unchanged.
        /// </summary>
        public Legend FillLegend(LegendScale scale, List<string> labels)
        {
            if (scale == null) throw new ArgumentNullException(nameof(scale));
            if (labels == null) throw new ArgumentNullException(nameof(labels));

            // Uses the same test as GetScaleAndLabels, so the geology handling here matches the
            // geology scale built there.
            var isGeology = GeologyStrings.Any() || (Textures != null && Textures.Any());

            var legend = new Legend()
            {
                Scale = scale,
                Orientation = Orientation,
                Flip = isGeology ? !Flip : Flip,
                AntialiasText = AntialiasText,
                AspectRatio = AspectRatio,

                TitleSize = TitleSize,
                TitleSide = TitleSide,
                TitleXOffset = TitleXOffset,
                TitleYOffset = TitleYOffset,
                Title = Title,
                TitleFontName = TitleFontName,
                TitleBold = TitleBold,
                TitleItalic = TitleItalic,
                TitleColor = TitleColor,
                TitleHorizontalAlignment = TitleHorzAlign,
                TitleVerticalAlignment = TitleVertAlign,

                DrawLabels = DrawLabels,
                LabelMin = LabelMin,
                LabelMax = LabelMax,
                LabelBold = LabelBold,
                LabelItalic = LabelItalic,
                LabelColor = LabelColor,
                LabelSize = LabelSize,
                LabelXOffset = LabelXOffset,
                LabelYOffset = LabelYOffset,
                LabelAngle = LabelAngle,
                LabelSide = LabelSide,
                LabelHorizontalAlignment = LabelHorzAlign,
                LabelVerticalAlignment = LabelVertAlign,
                LabelFontName = LabelFontName,

                UseCenteredLabels = isGeology || CenteredLabels,
            };

            // With zero or one label the list is used unchanged. Otherwise the first label gets
            // PrependMin, the middle labels are kept as they are and the last label gets
            // PrependMax; for example ["1","2","3"] with "<" and ">" gives ["<1","2",">3"]. With
            // exactly two labels, Take(0) leaves the middle empty.
            var fullLabels = (labels.Count <= 1) ?
                labels :
                labels.Take(1).Select(s => PrependMin + s)
                    .Concat(labels.Skip(1).Take(labels.Count - 2))
                    .Concat(labels.Skip(labels.Count - 1).Select(s => PrependMax + s));

            legend.Labels.AddRange(fullLabels);
            return legend;
        }

        /// <summary>
        /// Called with the reciprocals of the destination height and width, so the factor works out
        /// to height/width for Vertical and width/height for Horizontal. For a 200-wide, 100-tall
        /// target in Vertical layout, scaleWidth is 0.5; after the final matrix stretches x by 200
        /// and y by 100, one legend unit is then 100 px both ways, keeping the aspect.
        /// </summary>
        private (float scaleWidth, float scaleHeight, float legendHeight, float legendWidth) GetScaleValues(float yScale, float xScale, Legend legend)
        {
            // return (scaleWidth, scaleHeight) based on orientation
            float scaleWidth, scaleHeight;
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    scaleWidth = 1;
                    scaleHeight = yScale / xScale;
                    break;
                case Orientation.Vertical:
                default:
                    scaleWidth = xScale / yScale;
                    scaleHeight = 1;
                    break;
            }
            var legendHeight = legend.MaxY - legend.MinY;
            var legendWidth = legend.MaxX - legend.MinX;

            return (scaleWidth, scaleHeight, legendHeight, legendWidth);
        }

        /// <summary>
        /// Lays out the legend in a unit square and then maps that square to the destination
        /// rectangle. The picture is first shifted by -Legend.Translation, then scaled by ScaleSize
        /// and the aspect factor, then moved to the anchor point.
        /// </summary>
        public void RenderLegendToCanvas(Legend legend, ref SKCanvas canvas, SKRect? targetRect = null)
        {
            if (legend is null) throw new ArgumentNullException(nameof(legend));
            if (canvas is null) throw new ArgumentNullException(nameof(canvas));

            // this is the region of the canvas we want to draw to
            var dstRect = targetRect ?? canvas.LocalClipBounds;

            // Figure out how to scale the legend based on the dimensions of the destination canvas
            float finalWidth = 1 / dstRect.Width;
            // These reciprocals feed GetScaleValues, which divides them to get the aspect
            // correction.
            float finalHeight = 1 / dstRect.Height;

            // A picture that was already recorded is reused as it is, so changes to the Legend
            // after its first render are not re-recorded here.
            if (legend.Picture is null)
                legend.RecordLegendToPicture();

            // The height reciprocal goes first because the parameters of GetScaleValues are
            // ordered yScale, xScale.
            var (scaleWidth, scaleHeight, legendHeight, legendWidth) = GetScaleValues(finalHeight, finalWidth, legend);

            // Multiplied by scale size, this is the amount the origin needs to be adjusted in x and y directions
            // to ensure that HorizontalPosition and VerticalPosition retain their meaning
            var (scaleAdjustmentX, scaleAdjustmentY) = GetAnchorPoint(legendWidth, legendHeight, legend.MinX, legend.MinY, scaleWidth, scaleHeight);

            var scaleMatrix = SKMatrix.CreateTranslation(-Legend.Translation, -Legend.Translation)
                                .PostConcat(SKMatrix.CreateScale(ScaleSize * scaleWidth, ScaleSize * scaleHeight))
                                // Scale and then negate the translation
                                .PostConcat(SKMatrix.CreateTranslation(scaleAdjustmentX, scaleAdjustmentY));

            // Get a matrix that maps our (0,0)-(1,1) square to the destination rectangle in the destination canvas
            var finalMatrix = SKMatrix.CreateScale(dstRect.Width, dstRect.Height)
                              .PostConcat(SKMatrix.CreateTranslation(dstRect.Left, dstRect.Top));

            // Save and Restore put back the caller's matrix, so the matrix set here does not leak
            // into later drawing on the same canvas.
            canvas.Save();

            canvas.SetMatrix(finalMatrix);
            // The picture matrix is applied on top of finalMatrix: legend coordinates go to the
            // unit square, and then to pixels in dstRect.
            canvas.DrawPicture(legend.Picture, ref scaleMatrix);

            canvas.Restore();
            canvas.Flush();
        }

        /// <summary>
        /// Returns the translation, in unit-square coordinates, that puts the chosen corner of the
        /// scaled legend at the position fractions. The last two parameters are the aspect factors
        /// from GetScaleValues. For right or bottom anchors the position is measured from the right
        /// or bottom edge: with VerticalPosition 0.1, ScaleSize 0.5, height 0.4, MinY 0 and factor
        /// 1, case 3 gives 1 - (0.1 + 0.2) = 0.7, so the bottom edge lands at 0.9.
        /// </summary>
        private (float, float) GetAnchorPoint(float legendWidth, float legendHeight,
            float legendMinX, float legendMinY, float scaleAdjustmentX, float scaleAdjustmentY)
        {
            float sizeAdjustmentX, sizeAdjustmentY;
            var scaledMinX = ScaleSize * legendMinX * scaleAdjustmentX;
            var scaledMinY = ScaleSize * legendMinY * scaleAdjustmentY;
            switch (AnchorPosition)
            {
                // Top right: the scaled right edge (MinX + width) lands at 1 - HorizontalPosition,
                // and the scaled MinY at VerticalPosition.
                case 1:
                    sizeAdjustmentX = (float)(1 - (HorizontalPosition + ScaleSize * (legendWidth + legendMinX) * scaleAdjustmentX));
                    sizeAdjustmentY = (float)VerticalPosition - scaledMinY;
                    break;

                case 2:
                    // Top left: the scaled MinX and MinY land exactly on the position fractions.
                    sizeAdjustmentX = (float)HorizontalPosition - scaledMinX;
                    sizeAdjustmentY = (float)VerticalPosition - scaledMinY;
                    break;

                case 3:
                // Any value outside 1 to 8 also anchors at the bottom left.
                default:
                    sizeAdjustmentX = (float)HorizontalPosition - scaledMinX;
                    sizeAdjustmentY = (float)(1 - (VerticalPosition + (ScaleSize * (legendHeight + legendMinY) * scaleAdjustmentY)));
                    break;

                case 4:
                    sizeAdjustmentX = (float)(1 - (HorizontalPosition + ScaleSize * (legendWidth + legendMinX) * scaleAdjustmentX));
                    sizeAdjustmentY = (float)(1 - (VerticalPosition + (ScaleSize * (legendHeight + legendMinY) * scaleAdjustmentY)));
                    break;

                case 5:
                    // For the centred anchors, half the scaled legend extent is subtracted from
                    // 0.5. For example, with a position of 0, ScaleSize 0.5, a width of 1 and a
                    // factor of 1, the result is 0.5 - 0.25 = 0.25.
                    sizeAdjustmentX = (float)(0.5 + HorizontalPosition - 0.5 * ScaleSize * legendWidth * scaleAdjustmentX);
                    sizeAdjustmentY = (float)VerticalPosition - scaledMinY;
                    break;

                // Center left: this case subtracts VerticalPosition from 0.5, while the centred x
                // cases add HorizontalPosition.
                case 6:
                    sizeAdjustmentX = (float)HorizontalPosition - scaledMinX;
                    sizeAdjustmentY = (float)(0.5 - VerticalPosition - 0.5 * ScaleSize * legendHeight * scaleAdjustmentY);
                    break;

                case 7:
                    sizeAdjustmentX = (float)(0.5 + HorizontalPosition - 0.5 * ScaleSize * legendWidth * scaleAdjustmentX);
                    sizeAdjustmentY = (float)(1 - (VerticalPosition + (ScaleSize * (legendHeight + legendMinY) * scaleAdjustmentY)));
                    break;

                case 8:
                    sizeAdjustmentX = (float)(1 - (HorizontalPosition + ScaleSize * (legendWidth + legendMinX) * scaleAdjustmentX));
                    sizeAdjustmentY = (float)(0.5 - VerticalPosition - 0.5 * ScaleSize * legendHeight * scaleAdjustmentY);
                    break;
            }
            return (sizeAdjustmentX, sizeAdjustmentY);
        }

        /// <summary>
        /// Chooses the scale type from the inputs in a fixed order: geology strings or textures
        /// first, then contours, then a continuous gradient. It then applies the boundary and
        /// aspect settings shared by every scale.
        /// </summary>
        public (LegendScale, List<string>) GetScaleAndLabels()
        {
            LegendScale scale;
            List<string> labels = null;

            if (GeologyStrings.Any() || (Textures != null && Textures.Any()))
            {
                // With only textures given, the texture keys are copied into GeologyStrings in
                // reverse order. This changes the builder, so later calls take the GeologyStrings
                // branch directly.
                if (!GeologyStrings.Any())
                    GeologyStrings.AddRange(Textures.Keys.Reverse());
                scale = GenerateGeologyScale();
                // The text after the first '|' becomes the label, for example "12|Sand" gives
                // "Sand"; without a '|', IndexOf returns -1 and the whole string is kept.
                labels = GeologyStrings.Select(s => s.Substring(s.IndexOf('|') + 1)).ToList();
                // Geology legends use centered labels and the opposite Flip. FillLegend applies
                // both without rewriting the builder's own properties.
            }
            else if (Contours.Any())
            {
                var cons = Contours.ToList();
                // DataMin is added as the first boundary unless the first contour lies within a
                // relative 1e-6 of it. With DataMin 100 and a first contour of 100.00005, the
                // difference 5e-5 is under 1e-4, so nothing is added. With DataMin 0 the tolerance
                // is 0, so any difference adds it.
                if (Math.Abs(Contours[0] - Datamap.DataMin) > Math.Abs(1e-6 * Datamap.DataMin))
                {
                    cons.Insert(0, Datamap.DataMin);
                }
                if (Math.Abs(Contours[Contours.Count - 1] - Datamap.DataMax) > Math.Abs(1e-6 * Datamap.DataMax))
                {
                    cons.Add(Datamap.DataMax);
                }
                if (ForceGrad)
                {
                    scale = GetGradientScale(cons);
                }
                else if (SizeEqually)
                {
                    scale = GetContourScaleEqual(cons);
                }
                else
                {
                    scale = GetContourScaleUnequal(cons);
                }

                // Centered labels give one label per band (one fewer than the boundaries);
                // otherwise there is one label per boundary.
                if (LabelByData)
                {
                    labels =
                        (CenteredLabels) ?
                            GetCenteredLabelsFromData(cons) :
                            GetLabelsFromData(cons);
                }
            }
            else
            {
                // Deals with continuous maps

                var vals = new List<double>();
                if (!LabelByData)
                {
                    // Makes one tick value per typed-in label: with 5 labels, not centered, 4
                    // intervals give values at 0, 25, 50, 75 and 100 percent of the range.
                    // Centered labels get one more value than labels, so each label sits between
                    // two ticks.
                    var numLabels = (CenteredLabels) ? TypeInLabels.Count : TypeInLabels.Count - 1;
                    if (DataIsLogProcessed)
                    {
                        vals = GetValuesLin(numLabels, Math.Log10(Datamap.DataMin), Math.Log10(Datamap.DataMax))
                                .Select(v => Math.Pow(10.0, v)).ToList();
                    }
                    else
                    {
                        vals = GetValuesLin(numLabels, Datamap.DataMin, Datamap.DataMax).ToList();
                    }
                }
                else if (Datamap is null)
                {
                    vals = GetValuesLin(0, 0, 0).ToList();
                }
                else if (DataIsLogProcessed)
                {
                    if (UseLogFormatting)
                    {
                        // Makes a fixed number of values per decade between the two exponents; see
                        // GetValuesLog.
                        vals = GetValuesLog(LabelsPerDecade, Math.Log10(Datamap.DataMin), Math.Log10(Datamap.Maximum)).ToList();
                    }
                    else
                    {
                        // Evenly spaced exponents: DataMin 1, DataMax 1000 and NumIntervals 3 give
                        // exponents 0, 1, 2, 3 and values 1, 10, 100, 1000.
                        vals = GetValuesLin(NumIntervals, Math.Log10(Datamap.DataMin), Math.Log10(Datamap.DataMax))
                            .Select(v => Math.Pow(10.0, v))
                            .ToList();
                    }
                }
                else
                {
                    vals = GetValuesLin(NumIntervals, Datamap.DataMin, Datamap.DataMax).ToList();
                }

                // doesn't use the other scale generators due to wanting to show the max
                scale = GetGradientScale(vals);

                if (LabelByData)
                {
                    labels = GetLabelsFromData(vals);
                }
            }

            // Returns the builder's own TypeInLabels list, not a copy.
            if (!LabelByData)
                labels = TypeInLabels;

            // Applied after the branches, so every scale type gets the same outline, visibility
            // and aspect settings.
            scale.DrawOutline = ShowBoundary;
            scale.DrawScale = ShowScale;
            scale.AspectRatio = AspectRatio;
            scale.BoundaryThickness = (float)BoundaryThickness;
            scale.BoundaryColor = BoundaryColor;
            return (scale, labels);
        }

        /// <summary>
        /// Returns numIntervals + 1 evenly spaced values from dataMin to dataMax inclusive, for
        /// example (2, 0, 10) gives 0, 5, 10. It returns an empty list when numIntervals is zero or
        /// negative or when the range is reversed, and repeats dataMin when the range is zero. The
        /// result is evaluated lazily, which is why callers call ToList.
        /// </summary>
        private static IEnumerable<double> GetValuesLin(int numIntervals, double dataMin, double dataMax)
        {
            var delta = dataMax - dataMin;

            if (numIntervals <= 0 || delta < 0)
            {
                return new List<double>();
            }

            var frac = 1.0 / numIntervals;

            return Enumerable.Range(0, numIntervals + 1)
                             .Select(i => i * frac * delta + dataMin);
        }

        /// <summary>
        /// Takes exponents, not real values. Each decade gets labelsPerDecade mantissas 10^(i/n),
        /// rounded to floor(n/6) decimals; n = 3 gives 1, 2, 5, and n = 6 gives 1, 1.5, 2.2, 3.2,
        /// 4.6, 6.8. Those mantissas are multiplied by each power of ten and kept only when
        /// strictly inside the range, between the exact end values: min 0, max 2 and n = 3 give 1,
        /// 2, 5, 10, 20, 50, 100.
        /// </summary>
        private static IEnumerable<double> GetValuesLog(int labelsPerDecade, double dataMin, double dataMax)
        {
            if (labelsPerDecade <= 0)
            {
                return new List<double>();
            }

            // Only a starting capacity for the list; the real count depends on the filtering
            // below.
            var capacity = (int)Math.Ceiling(labelsPerDecade * (dataMax - dataMin)) + 1;

            if (capacity < 0) capacity = 0;

            var linearMin = Math.Pow(10, dataMin);
            var linearMax = Math.Pow(10, dataMax);

            var values = new List<double>(capacity);

            // Create intervals in the first decade
            var intervalPositions = new List<double>(labelsPerDecade);
            var roundPlace = (int)(labelsPerDecade / 6.0);
            for (var i = 0; i < labelsPerDecade; i++)
            {
                var exponent = (double)i / labelsPerDecade;
                var mantissa = Math.Pow(10, exponent);
                mantissa = Math.Round(mantissa, roundPlace);
                if (i > 0)
                {
                    // Only neighbouring mantissas are compared, which drops the duplicates that
                    // rounding can make when few decimals are kept.
                    if (mantissa != intervalPositions[intervalPositions.Count - 1])
                    {
                        intervalPositions.Add(mantissa);
                    }
                }
                else
                {
                    intervalPositions.Add(mantissa);
                }
            }

            // Calculate the number of decades and their respective endpoints
            var firstDecade = (int)Math.Floor(dataMin);
            // Ceiling of the max exponent, so a partial top decade still gets its in-range values.
            var lastDecade = (int)Math.Ceiling(dataMax);

            // First value is an exact min value to avoid fp issues
            values.Add(linearMin);

            // Add values in the number of places between 10^n and 10^(n+1)
            var numDecades = lastDecade - firstDecade;
            // Enumerable.Range throws on a negative count, so a reversed range yields no decades
            // instead.
            if (numDecades < 0) numDecades = 0;
            var magnitudes = Enumerable.Range(firstDecade, numDecades)
                                .Select(i => Math.Pow(10, i));

            // Need each value between the linearMin and linearMax
            values.AddRange(magnitudes.SelectMany(magnitude => intervalPositions.Select(mantissa => mantissa * magnitude).Where(val => val > linearMin && val < linearMax)));

            // Last value is an exact max value to avoid fp issues
            values.Add(linearMax);

            // Frees the unused space left when the capacity estimate was larger than the filtered
            // count.
            values.TrimExcess();

            return values;
        }

        /// <summary>
        /// Formats each boundary with the first character of SelectedFormat, then joins
        /// neighbouring labels into one label per band. For values 0, 10, 20 this gives bands (0,
        /// 10) with isMin set and (10, 20) with isMax set.
        /// </summary>
        private List<string> GetCenteredLabelsFromData(IEnumerable<double> vals)
        {
            // Get all the labels out
            var labels = vals.Select(v => v.FormatNumber(SelectedFormat[0], NumDecimals, PrecisionDetermination, ThresholdForZeroDecimals)).ToList();

            // Create Multiline labels from the labels
            var multiLineLabels = new List<string>(labels.Count - 1);

            for (int i = 1; i < labels.Count; i++)
            {
                var lowLabel = labels[i - 1];
                var highLabel = labels[i];
                multiLineLabels.Add(Formatter.FormatCenteredValues(lowLabel, highLabel, i == 1, i == labels.Count - 1));
            }

            return multiLineLabels;
        }

        /// <summary>
        /// Gives one formatted label per value, flagging the first value as min and the last as
        /// max.
        /// </summary>
        private List<string> GetLabelsFromData(IEnumerable<double> values)
        {
            var valArr = values.ToArray();

            return valArr.Select((t, i) => Formatter.FormatValue(t, i == 0, i == valArr.Length - 1)).ToList();
        }

        /// <summary>
        /// Each band gets a block sized by its share of the data range, measured in log10 space
        /// when the datamap is Log. Contours more than 1% outside the range are dropped, the rest
        /// are clamped to [0, 1], and Distinct removes duplicates caused by clamping. For data 0 to
        /// 100 and contours 0, 25, 100, the sizes are 0.25 and 0.75.
        /// </summary>
        private LegendScale GetContourScaleUnequal(IEnumerable<double> contours)
        {
            var dataMin = (Datamap.Log) ? Math.Log10(Datamap.DataMin) : Datamap.DataMin;
            var dataMax = (Datamap.Log) ? Math.Log10(Datamap.DataMax) : Datamap.DataMax;
            var dataRange = dataMax - dataMin;

            // Map the contours into (0, 1) where 0 means at or before the min and 1 means at or after the max
            var normalizedContours = contours.Select(c => Datamap.Log ? Math.Log10(c) : c)
                .Select(contour => (contour - dataMin) / dataRange)
                .Where(val => !(val < -0.01) && !(val > 1.01))
                .Select(val => Math.Min(Math.Max(val, 0.0), 1.0))
                .Distinct()
                .ToArray();

            // This is a little clunky, but instead of unnormalizing contours, we convert back to the regular range using exponentiation
            var trueContours = normalizedContours.Select(c => c * dataRange + dataMin).Select(c => Datamap.Log ? Math.Pow(10.0, c) : c).ToArray();

            // Create one color for each contour band
            var blkScale = new BlockLegendScale();

            // The gap between blocks is used only with centered labels.
            if (CenteredLabels)
            {
                blkScale.GapSize = (float)GapSize;
            }
            // Colours come from the clamped true contours, so a band cut at the data edge is
            // coloured by its clamped bound.
            for (int i = 1; i < normalizedContours.Length; i++)
            {
                blkScale.BlockFills.Add(GetColorFromDatamap(trueContours[i - 1], trueContours[i]));
                // Calculate the difference between consecutive contours
                blkScale.BlockSizes.Add((float)(normalizedContours[i] - normalizedContours[i - 1]));
            }

            return blkScale;
        }

        /// <summary>
        /// One colour per neighbouring contour pair; no sizes are set, and the contours are used as
        /// given, without normalizing or clamping.
        /// </summary>
        private LegendScale GetContourScaleEqual(IList<double> contours)
        {
            var blkScale = new EqualBlockLegendScale();
            if (CenteredLabels)
            {
                blkScale.GapSize = (float)GapSize;
            }
            for (int i = 1; i < contours.Count; i++)
            {
                // Use midpoint of contours for color scheme.
                blkScale.BlockFills.Add(GetColorFromDatamap(contours[i - 1], contours[i]));
            }

            return blkScale;
        }

        /// <summary>
        /// Each marker becomes a fraction along the data range, in log10 space when the datamap is
        /// Log. With DataMin 1, DataMax 1000 and a marker of 10, the position is 1/3. Markers
        /// outside the range give positions outside [0, 1], because they are not clamped.
        /// </summary>
        private LegendScale GetGradientScale(IEnumerable<double> valueMarkers)
        {
            var gradScale = new GradientedLegendScale()
            {
                Datamap = Datamap,
                DrawTicks = ShowTicks,
                TickColor = TickColor,
                TickThickness = (float)TickThickness,
            };

            var min = (Datamap.Log) ? Math.Log10(Datamap.DataMin) : Datamap.DataMin;
            var delta = (Datamap.Log) ? Math.Log10(Datamap.DataMax) - Math.Log10(Datamap.DataMin) : Datamap.DataMax - Datamap.DataMin;
            foreach (var t in valueMarkers)
            {
                var v = (Datamap.Log) ? Math.Log10(t) : t;

                gradScale.TickPositions.Add((float)((v - min) / delta));
            }

            return gradScale;
        }

        /// <summary>
        /// Without textures this builds equal colour blocks: from the numbers before '|' when the
        /// first string has one, otherwise from evenly spaced bin centres. With textures it passes
        /// the strings and bitmaps to a textured block scale.
        /// </summary>
        private LegendScale GenerateGeologyScale()
        {
            // The user did not provide textures, create a legend using the datamap's colors
            if (Textures == null || Textures.Count < 1)
            {
                var numBins = GeologyStrings.Count;

                var blkScale = new EqualBlockLegendScale()
                {
                    GapSize = (float)GapSize
                };

                if (GeologyStrings[0].Contains("|"))
                {
                    // These are ordered from biggest to smallest in the datamap
                    var numbers = GeologyStrings.Select(s => s.Split('|')[0]).Select(s =>
                    {
                        // Only the first string is checked for '|'; an entry whose part before the
                        // first '|' is not an integer gets the colour for -1.
                        if (!int.TryParse(s, out int number))
                        {
                            // Given number was not an integer
                            number = -1;
                        }
                        return number;
                    });
                    foreach (var num in numbers)
                    {
                        blkScale.BlockFills.Add(Datamap.GetColor(num, Datamap.DataProcessingType.ValueIsLogWhenDatamapLog));
                    }
                }
                else
                {
                    // User just gave numbers, place into equal bins within the datamap range
                    // Note the multiplication by 0.5, this offsets it from the edges
                    var difference = Datamap.DataMax - Datamap.DataMin;
                    var binSize = difference / numBins;

                    for (int i = 0; i < numBins; i++)
                    {
                        // Bin centres rise from the low end: for data 0 to 100 with 4 bins, the
                        // values are 12.5, 37.5, 62.5 and 87.5.
                        var num = Datamap.DataMax - (difference - ((i + 0.5) * binSize));
                        blkScale.BlockFills.Add(Datamap.GetColor(num, Datamap.DataProcessingType.ValueIsLogWhenDatamapLog));
                    }
                }

                return blkScale;
            }

            var scale = new TexturedBlockLegendScale()
            {
                GeologyStrings = GeologyStrings,
                Textures = Textures,
                GapSize = (float)GapSize,
                XScale = TextureXScale,
                YScale = TextureYScale
            };

            return scale;
        }

        /// <summary>
        /// The midpoint is the geometric mean for Log datamaps, so 10 and 1000 give 100; for linear
        /// ones it is the arithmetic mean. It is computed even when ContourColorOption picks a
        /// bound instead.
        /// </summary>
        private RgbColor GetColorFromDatamap(double rangeMin, double rangeMax)
        {
            double value;
            if (Datamap.Log)
            {
                var l1 = Math.Log10(rangeMin);
                var l2 = Math.Log10(rangeMax);
                value = Math.Pow(10, (l1 + l2) / 2.0);
            }
            else
                value = (rangeMin + rangeMax) / 2.0;

            switch (ContourColorOption)
            {
                case 0:
                    return Datamap.GetColor(rangeMin, Datamap.DataProcessingType.ValueIsReal);
                case 2:
                    return Datamap.GetColor(rangeMax, Datamap.DataProcessingType.ValueIsReal);
                case 1:
                default:
                    return Datamap.GetColor(value, Datamap.DataProcessingType.ValueIsReal);
            }
        }
    }
}
