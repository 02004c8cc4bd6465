/*
 * Draws a continuous legend scale whose colors come from a Datamap, plus an optional outline and
 * tick marks, recorded into an SKPicture over a strip of length 1 and width AspectRatio.
 * GetScalePicture asks GetShaderFromDatamap for a linear gradient spanning the Datamap's data
 * range and paints it. It then walks TickPositions to draw inner ticks and refill the inherited
 * label lists. Unlike the block scales, the label positions here are the tick positions themselves
 * rather than positions derived from drawn blocks.
 */
using TalteNix.Colors;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using TalteNix.Presentation.DataToColor;

namespace TalteNix.Presentation.Legend
{
    public class GradientedLegendScale : LegendScale
    {
        public Presentation.DataToColor.Datamap Datamap { get; set; } = Presentation.DataToColor.Datamap.CreateDatamap(0, 1, false, false);
        public List<float> TickPositions { get; } = new List<float>();

        public bool DrawTicks { get; set; } = false;
        public float TickThickness { get; set; } = 0;
        public RgbColor TickColor { get; set; } = new RgbColor(255, 170, 170, 170);

        /// <summary>
        /// Builds eleven color stops per Datamap range: the range's minimum color, nine colors
        /// sampled from the Datamap at each tenth of the span, and the maximum color. Stop values
        /// are then normalized against DataMin and DataMax.
        /// </summary>
        private SKShader GetShaderFromDatamap(Orientation orientation)
        {
            List<(RgbColor color, double value)> data = new List<(RgbColor color, double value)>();
            double min = 0;
            double max = 0;
            double scale = 1;
            // In log mode every value is handled in log10: DataMin 1 and DataMax 100 give min 0
            // and scale 2, and a range from 1 to 10 gets stops at 0, 0.1, ..., 1, normalized to 0,
            // 0.05, ..., 0.5.
            if (Datamap.Log)
            {
                min = Math.Log10(Datamap.DataMin);
                max = Math.Log10(Datamap.DataMax);
                scale = max - min;

                foreach (var range in Datamap.Ranges)
                {
                    double mn = Math.Log10(range.Minimum);
                    double mx = Math.Log10(range.Maximum);
                    double rangeSpan = mx - mn;

                    data.Add((TalteNix.Colors.Convert.HSVToRGB(range.MinColor.Color), mn));

                    for (int i = 1; i < 10; ++i)
                    {
                        double p = mn + (0.1 * rangeSpan * i);
                        RgbColor color = Datamap.GetColor(p, Datamap.DataProcessingType.ValueIsLogWhenDatamapLog);
                        data.Add((color, p));
                    }

                    data.Add((TalteNix.Colors.Convert.HSVToRGB(range.MaxColor.Color), mx));
                }
            }
            else
            {
                min = Datamap.DataMin;
                max = Datamap.DataMax;
                scale = max - min;

                foreach (var range in Datamap.Ranges)
                {
                    double rangeSpan = range.Maximum - range.Minimum;
                    data.Add((TalteNix.Colors.Convert.HSVToRGB(range.MinColor.Color), range.Minimum));

                    for (int i = 1; i < 10; ++i)
                    {
                        double p = range.Minimum + (0.1 * rangeSpan * i);
                        RgbColor color = Datamap.GetColor(p, Datamap.DataProcessingType.ValueIsLogWhenDatamapLog);
                        data.Add((color, p));
                    }

                    data.Add((TalteNix.Colors.Convert.HSVToRGB(range.MaxColor.Color), range.Maximum));
                }
            }

            SKColor[] colors = data.Select(t => t.color).Select(c => new SKColor(c.Red, c.Green, c.Blue)).ToArray();
            // (d - min) / scale maps each stop value onto 0..1 across the whole data span, which
            // is what the gradient's position array expects.
            float[] pos = data.Select(t => t.value).Select(d => (d - min) / scale).Select(d => (float)d).ToArray();

            SKPoint start, end;
            switch (orientation)
            {
                // The gradient runs from 1 toward 0 along the long axis, matching the block
                // scales, so the data minimum sits at the bottom when vertical and at the right
                // when horizontal.
                case Orientation.Horizontal:
                    start = new SKPoint(1, 0);
                    end = new SKPoint(0, 0);
                    break;
                case Orientation.Vertical:
                default:
                    start = new SKPoint(0, 1);
                    end = new SKPoint(0, 0);
                    break;
            }
            // Clamp tile mode extends the end colors past the first and last stops.
            return SKShader.CreateLinearGradient(start, end, colors, pos, SKShaderTileMode.Clamp);
        }

        public override SKPicture GetScalePicture(Orientation orientation)
        {
            SKRect cullRect = orientation == Orientation.Vertical ? new SKRect(0, 0, AspectRatio, 1) : new SKRect(0, 0, 1, AspectRatio);
            var recorder = new SKPictureRecorder();
            var canvas = recorder.BeginRecording(cullRect);
            if (DrawScale)
            {
                SKShader shader = GetShaderFromDatamap(orientation);

                using (SKPaint paint = new SKPaint() { Shader = shader })
                {
                    if (orientation == Orientation.Vertical)
                    {
                        canvas.DrawRect(new SKRect(0, 0, AspectRatio, 1.0f), paint);
                    }
                    else
                    {
                        canvas.DrawRect(new SKRect(0, 0, 1.0f, AspectRatio), paint);
                    }
                }
            }

            if (DrawOutline)
            {
                using (SKPaint outlinePaint = new SKPaint() { IsStroke = true, Color = new SKColor(BoundaryColor.Red, BoundaryColor.Green, BoundaryColor.Blue), StrokeWidth = BoundaryThickness })
                {
                    float lineOffset = BoundaryThickness / 2.0f;

                    if (orientation == Orientation.Vertical)
                    {
                        canvas.DrawRect(0 + lineOffset, 0 + lineOffset, AspectRatio - lineOffset, 1 - lineOffset, outlinePaint);
                    }
                    else
                    {
                        canvas.DrawRect(0 + lineOffset, 0 + lineOffset, 1 - lineOffset, AspectRatio - lineOffset, outlinePaint);
                    }
                }
            }

            using (SKPaint tickPaint = new SKPaint() { Color = new SKColor(TickColor.Red, TickColor.Green, TickColor.Blue) })
            {
                // These lists are cleared here, as in the block scales, so this method can be called
                // repeatedly without piling up.
                _centeredLabelPositions.Clear();
                _labelPositions.Clear();
                float? lastTick = null;
                for (int i = 0; i < TickPositions.Count; ++i)
                {
                    float tick = TickPositions[i];
                    // Ticks are mapped onto the same reversed axis and clamped so the whole tick
                    // stays inside the strip: tick 0.25 with TickThickness 0.02 gives 1 - 0.24 =
                    // 0.76, drawn from 0.76 to 0.78.
                    float tickOffset = 1 - (tick - TickThickness * 0.5f);
                    tickOffset = Math.Max(0, Math.Min(1 - TickThickness, tickOffset));

                    // The first and last entries of TickPositions are never drawn, yet they still
                    // get label positions.
                    if (DrawTicks && i != 0 && i != TickPositions.Count - 1)
                    {
                        if (orientation == Orientation.Vertical)
                        {
                            // This DrawRect overload takes x, y, width and height, unlike the
                            // edge-based rectangles used for the outline.
                            canvas.DrawRect(0, tickOffset, AspectRatio, TickThickness, tickPaint);
                        }
                        else
                        {
                            canvas.DrawRect(tickOffset, 0, TickThickness, AspectRatio, tickPaint);
                        }
                    }
                    _labelPositions.Add(tick);
                    if (lastTick.HasValue)
                    {
                        // Centered labels are midpoints of consecutive ticks, so ticks 0, 0.5 and
                        // 1 give centered positions 0.25 and 0.75, one fewer than the ticks.
                        _centeredLabelPositions.Add((lastTick.Value + tick) / 2.0f);
                    }
                    lastTick = tick;
                }
            }

            var picture = recorder.EndRecording();
            recorder.Dispose();
            return picture;
        }
    }
}
