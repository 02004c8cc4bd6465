using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Controls;
using SkiaSharp;

namespace TalteNix.Presentation.Legend
{
    /// <summary>
    /// Equal blocks like <see cref="EqualBlockLegendScale"/>, one per geology string, each filled
    /// with that string's texture. One texture pixel covers XScale by YScale legend units, and the
    /// texture repeats across the block. A string without a texture leaves its block unfilled.
    /// </summary>
    public class TexturedBlockLegendScale : LegendScale
    {
        public List<string> GeologyStrings { get; set; } = new List<string>();

        public Dictionary<string, Bitmap> Textures { get; set; } = new Dictionary<string, Bitmap>();

        public float GapSize { get; set; } = 0;

        public float XScale { get; set; } = 1;

        public float YScale { get; set; } = 1;

        public override SKPicture GetScalePicture(Orientation orientation)
        {
            // Gaps come out of the unit length before it is shared: 3 strings with GapSize 0.05
            // leave 0.9, so each block is 0.3. With no strings the division gives a non-finite
            // float, but the loop never runs.
            int extraCount = GeologyStrings.Count - 1;
            float totalScaleSize = 1.0f - (extraCount * GapSize);
            float size = totalScaleSize / GeologyStrings.Count;

            SKRect cullRect = orientation == Orientation.Vertical ? new SKRect(0, 0, AspectRatio, 1) : new SKRect(0, 0, 1, AspectRatio);
            var recorder = new SKPictureRecorder();
            var canvas = recorder.BeginRecording(cullRect);

            _labelPositions.Clear();
            _centeredLabelPositions.Clear();
            // One boundary before the first block plus one per block, so Count + 1 entries; the
            // centred list gets one per block.
            _labelPositions.Add(0);
            // Blocks are laid from pos = 1 downwards and positions are stored as 1 - pos. For the
            // first block above: centre 0.15, boundary 0.325, midway across the following gap.
            float pos = 1.0f;

            using (var boundaryPaint = new SKPaint() { Color = new SKColor(BoundaryColor.Red, BoundaryColor.Green, BoundaryColor.Blue), IsStroke = true, StrokeWidth = BoundaryThickness })
            {
                // The stroke straddles the rect edge; insetting by half of it keeps the outline
                // inside on the inset sides. The side at pos is not inset.
                float lineOffset = BoundaryThickness / 2.0f;

                foreach (var geology in GeologyStrings)
                {
                    SKRect rect = orientation == Orientation.Vertical ? new SKRect(0 + lineOffset, pos - size + lineOffset, AspectRatio - lineOffset, pos) :
                                                                        new SKRect(pos - size + lineOffset, 0 + lineOffset, pos, AspectRatio - lineOffset);
                    // Fill comes first so the outline is drawn over it; a missing or null texture
                    // still gets its outline.
                    if (DrawScale && Textures != null && Textures.TryGetValue(geology, out var texture) && texture != null)
                    {
                        using (var shader = CreateShader(texture))
                        using (var fillPaint = new SKPaint() { Shader = shader, IsStroke = false })
                        {
                            canvas.DrawRect(rect, fillPaint);
                        }
                    }
                    if (DrawOutline)
                    {
                        canvas.DrawRect(rect, boundaryPaint);
                    }

                    _centeredLabelPositions.Add(1.0f - (pos - 0.5f * size));
                    _labelPositions.Add(1.0f - (pos - (size + 0.5f * GapSize)));
                    pos -= (GapSize + size);
                }
            }

            return recorder.EndRecording();
        }

        private SKShader CreateShader(Bitmap texture)
        {
            // Format32bppPArgb lays pixels out as premultiplied B, G, R, A bytes, matching
            // Bgra8888 Premul; Stride carries any row padding. UnlockBits must run even if Skia
            // throws.
            var data = texture.LockBits(new Rectangle(0, 0, texture.Width, texture.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
            try
            {
                var info = new SKImageInfo(texture.Width, texture.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                // FromPixelCopy copies the pixels, so unlocking in finally leaves the image
                // intact.
                using var image = SKImage.FromPixelCopy(info, data.Scan0, data.Stride);
                // The shader tiles from the canvas origin, so the pattern lines up across blocks
                // rather than restarting at each one.
                return image.ToShader(SKShaderTileMode.Repeat, SKShaderTileMode.Repeat, SKMatrix.CreateScale(XScale, YScale));
            }
            finally
            {
                texture.UnlockBits(data);
            }
        }
    }
}
