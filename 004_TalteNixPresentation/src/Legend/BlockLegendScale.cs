/*
 * Draws a legend scale of colored blocks whose lengths are proportional to BlockSizes, recorded
 * into an SKPicture over a strip of length 1 whose short side is AspectRatio. Blocks are laid from
 * position 1 toward 0 with GapSize between them. Each call refills the inherited label lists: a
 * leading 0 plus one boundary position per block, and one centered position per block, both
 * measured as distance from the starting end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using TalteNix.Colors;

using SkiaSharp;

namespace TalteNix.Presentation.Legend
{
    public class BlockLegendScale : LegendScale
    {
        public float GapSize { get; set; } = 0;

        public List<float> BlockSizes { get; } = new List<float>();
        public List<RgbColor> BlockFills { get; } = new List<RgbColor>();

        public override SKPicture GetScalePicture(Orientation orientation)
        {
            float totalSize = BlockSizes.Sum();
            int extraCount = BlockFills.Count - 1;
            float totalScaleSize = 1.0f - (extraCount * GapSize);
            // The ratio scales sizes so blocks and gaps fill the strip: sizes {1, 3} with two
            // fills and GapSize 0.1 give 0.9 / 4 = 0.225, so blocks of 0.225 and 0.675.
            float ratio = totalScaleSize / totalSize;

            SKRect cullRect = orientation == Orientation.Vertical ? new SKRect(0, 0, AspectRatio, 1) : new SKRect(0, 0, 1, AspectRatio);
            var recorder = new SKPictureRecorder();
            var canvas = recorder.BeginRecording(cullRect);

            float pos = 1.0f;
            // Cleared first, so each call starts from a fresh set of positions.
            _labelPositions.Clear();
            _centeredLabelPositions.Clear();
            _labelPositions.Add(0);

            using (var boundaryPaint = new SKPaint() { Color = new SKColor(BoundaryColor.Red, BoundaryColor.Green, BoundaryColor.Blue), IsStroke = true, StrokeWidth = BoundaryThickness })
            {
                float lineOffset = BoundaryThickness / 2.0f;

                // Zip pairs each fill with a scaled size and stops at the shorter list, so extra
                // entries in either list are ignored.
                foreach ((RgbColor color, float size) in this.BlockFills.Zip(this.BlockSizes.Select(f => f * ratio), (color, size) => (color, size)))
                {
                    SKRect rect =  orientation == Orientation.Vertical ? new SKRect(0 + lineOffset, pos - size + lineOffset, AspectRatio - lineOffset, pos) :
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

                    // For the first block above, pos is 1, giving a centered label at 0.1125 and a
                    // boundary label at 0.275, halfway into the following gap.
                    _centeredLabelPositions.Add(1.0f - (pos - 0.5f * size));
                    _labelPositions.Add(1.0f - (pos - (size + 0.5f * GapSize)));
                    pos -= (GapSize + size);

                }
            }

            return recorder.EndRecording();
        }
    }
}
