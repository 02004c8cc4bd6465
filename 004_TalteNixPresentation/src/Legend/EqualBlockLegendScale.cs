/*
 * Draws a legend scale of equally long colored blocks into an SKPicture, laid out like the block
 * scale with explicit sizes but with every block given the same length. Blocks run from position 1
 * toward 0, and each call rebuilds the inherited boundary and centered label positions.
 */
using TalteNix.Colors;
using SkiaSharp;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TalteNix.Presentation.Legend
{
    public class EqualBlockLegendScale : LegendScale
    {
        public List<RgbColor> BlockFills { get; } = new List<RgbColor>();

        public float GapSize { get; set; } = 0;

        public override SKPicture GetScalePicture(Orientation orientation)
        {
            int extraCount =  BlockFills.Count - 1;
            float totalScaleSize = 1.0f - (extraCount * GapSize);
            // Each block gets an equal share of what the gaps leave: four fills with GapSize 0.02
            // give (1 - 3 × 0.02) / 4 = 0.235.
            float size = totalScaleSize / this.BlockFills.Count;

            SKRect cullRect = orientation == Orientation.Vertical ? new SKRect(0, 0, AspectRatio, 1) : new SKRect(0, 0, 1, AspectRatio);
            var recorder = new SKPictureRecorder();
            var canvas = recorder.BeginRecording(cullRect);

            // Cleared first, so each call starts from a fresh set of positions.
            _labelPositions.Clear();
            _centeredLabelPositions.Clear();
            _labelPositions.Add(0);
            float pos = 1.0f;

            using (var boundaryPaint = new SKPaint() { Color = new SKColor(BoundaryColor.Red, BoundaryColor.Green, BoundaryColor.Blue), IsStroke = true, StrokeWidth = BoundaryThickness })
            {
                // Rectangles are inset by half the stroke width on the sides away from pos, since
                // a stroke straddles the rectangle edge.
                float lineOffset = BoundaryThickness / 2.0f;

                foreach (RgbColor color in this.BlockFills)
                {
                    // In vertical orientation pos is a y coordinate, and because Skia's y grows
                    // downward the first fill sits at the bottom; horizontally it sits at the
                    // right.
                    SKRect rect = orientation == Orientation.Vertical ? new SKRect(0 + lineOffset, pos - size + lineOffset, AspectRatio - lineOffset, pos) :
                                                                          new SKRect(pos - size + lineOffset, 0 + lineOffset, pos, AspectRatio - lineOffset);
                    if (DrawScale)
                    {
                        using (var fillPaint = new SKPaint() { Color = new SKColor(color.Red, color.Green, color.Blue), IsStroke = false })
                        {
                            canvas.DrawRect(rect, fillPaint);
                        }
                    }
                    if (DrawOutline)
                    {
                        canvas.DrawRect(rect, boundaryPaint);
                    }

                    _centeredLabelPositions.Add(1.0f - (pos -  0.5f * size));
                    _labelPositions.Add(1.0f - (pos - (size + 0.5f * GapSize)));
                    pos -= (GapSize + size);
                }
            }

            return recorder.EndRecording();
        }
    }
}
