using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalteNix.Colors;
using JetBrains.Annotations;
using Markdig;
using Markdig.Extensions.EmphasisExtras;
using SkiaSharp;
using Topten.RichTextKit;
using BoundsToDraw = System.ValueTuple<float, float, float, float>;
using MeasuredTextItem = System.ValueTuple<string, Topten.RichTextKit.IStyle>;
using Style = Topten.RichTextKit.Style;
using TextAlignment = Topten.RichTextKit.TextAlignment;
using TextBlock = Topten.RichTextKit.TextBlock;

namespace TalteNix.Presentation.Legend
{
	/// <summary>
	/// A legend in the orange internal format.
	/// </summary>
	public class Legend
	{
		/// <summary>
		/// Gets or sets a value indicating whether to draw min/max labels.
		/// </summary>
		public bool DrawLabels { get; set; } = true;

		/// <summary>
		/// Gets or sets a value indicating whether the first label is drawn.
		/// </summary>
		public bool LabelMin { get; set; } = true;

		/// <summary>
		/// Gets or sets a value indicating whether the last label is drawn.
		/// </summary>
		public bool LabelMax { get; set; } = true;

		/// <summary>
		/// Gets or sets a value indicating whether use centered labels.
		/// </summary>
		public bool UseCenteredLabels { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether title should be displayed in italic.
		/// </summary>
		public bool TitleItalic { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether title should be displayed in bold.
		/// </summary>
		public bool TitleBold { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether labels should be displayed in italic.
		/// </summary>
		public bool LabelItalic { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether labels should be displayed in bold.
		/// </summary>
		public bool LabelBold { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether text should be antialiased.
		/// </summary>
		public bool AntialiasText { get; set; }

		/// <summary>
		/// Gets or sets the angle by which the labels are rotated counter-clockwise, in degrees.
		/// </summary>
		/// <value>
		/// The label angle.
		/// </value>
		public float LabelAngle { get; set; }

		/// <summary>
		/// Gets the maximum horizontal position of where something inside the legend is drawn.
		/// </summary>
		public float MaxX { get; private set; }

		/// <summary>
		/// Gets the maximum vertical position of where something inside the legend is drawn.
		/// </summary>
		public float MaxY { get; private set; }

		/// <summary>
		/// Gets the minimum horizontal position of where something inside the legend is drawn.
		/// </summary>
		public float MinX { get; private set; }

		/// <summary>
		/// Gets the minimum vertical position of where something inside the legend is drawn.
		/// </summary>
		public float MinY { get; private set; }

		/// <summary>
		/// Gets or sets the size of the generated SVG image relative to the bounds.
		/// </summary>
		/// <remarks>
		/// If the legend has a vertical orientation, this determines the width. If it has a horizontal orientation, this determines the height.
		/// </remarks>
		/// <value>
		/// The relative aspect ratio.
		/// </value>
		public float AspectRatio { get; set; } = 0.05f;

		/// <summary>
		/// Gets or sets the x-offset at which the legend labels are drawn.
		/// </summary>
		public float LabelXOffset { get; set; } = 0.05f;

		/// <summary>
		/// Gets or sets size of the labels relative to the bounds.
		/// </summary>
		public float LabelSize { get; set; } = 0.05f;

		/// <summary>
		/// Gets or sets the x-offset of the title.
		/// </summary>
		public float TitleXOffset { get; set; } = 0.075f;

		/// <summary>
		/// Gets or sets size of the title relative to the bounds.
		/// </summary>
		public float TitleSize { get; set; } = 0.075f;

		/// <summary>
		/// Gets or sets a value indicating whether to flip the whole legend.
		/// </summary>
		public bool Flip { get; set; }

		/// <summary>
		/// Gets a collection of labels that will be drawn along the color bar.
		/// </summary>
		/// <value>
		/// The labels.
		/// </value>
		public List<string> Labels { get; } = new List<string>();

		/// <summary>
		/// Gets or sets the orientation of the whole legend.
		/// </summary>
		/// <value>
		/// The color bar orientation.
		/// </value>
		public Orientation Orientation { get; set; } = Orientation.Vertical;

		/// <summary>
		/// Gets or sets the color of the labels.
		/// </summary>
		/// <value>
		/// The color of the labels.
		/// </value>
		public RgbColor LabelColor { get; set; } = new RgbColor(255, 170, 170, 170);

		/// <summary>
		/// Gets or sets the color of the title.
		/// </summary>
		/// <value>
		/// The color of the title.
		/// </value>
		public RgbColor TitleColor { get; set; } = new RgbColor(255, 170, 170, 170);

		/// <summary>
		/// Gets or sets which side of the bounds the labels should be added to.
		/// </summary>
		public Side LabelSide { get; set; } = Side.Right;

		/// <summary>
		/// Gets or sets to which side of the bounds the title should be drawn.
		/// </summary>
		public Side TitleSide { get; set; } = Side.Top;

		/// <summary>
		/// Gets or sets the font name of the labels.
		/// </summary>
		/// <value>
		/// The font.
		/// </value>
		public string LabelFontName { get; set; } = "JetBrains Mono";

		/// <summary>
		/// Gets or sets the title of the whole legend.
		/// </summary>
		/// <value>
		/// The title.
		/// </value>
		public string Title { get; set; } = "Legend Title";

		/// <summary>
		/// Gets or sets the font name of the title.
		/// </summary>
		public string TitleFontName { get; set; } = "JetBrains Mono";

		/// <summary>
		/// Gets or sets the horizontal alignment of the labels.
		/// </summary>
		public HorizontalAlignment LabelHorizontalAlignment { get; set; }

		/// <summary>
		/// Gets or sets the vertical alignment of the labels.
		/// </summary>
		public VerticalAlignment LabelVerticalAlignment { get; set; } = VerticalAlignment.Center;

		/// <summary>
		/// Gets or sets the horizontal alignment of the title.
		/// </summary>
		public HorizontalAlignment TitleHorizontalAlignment { get; set; }

		/// <summary>
		/// Gets or sets the vertical alignment of the title.
		/// </summary>
		public VerticalAlignment TitleVerticalAlignment { get; set; } = VerticalAlignment.Center;

		/// <summary>
		/// Gets or sets a additional vertical offset for the title.
		/// </summary>
		public float TitleYOffset { get; set; }

		/// <summary>
		/// Gets or sets a additional vertical offset for the labels.
		/// </summary>
		public float LabelYOffset { get; set; }

		/// <summary>
		/// Gets the scale to display.
		/// </summary>
		/// <value>
		/// The scale.
		/// </value>
		[NotNull]
		public LegendScale Scale { get; set; }

		/// <summary>
		/// Gets or sets the picture that gets generated by the <see cref="RecordLegendToPicture"/> method.
		/// </summary>
		[CanBeNull]
		public SKPicture Picture { get; set; }

		/// <summary>
		/// Records the legend to disposable picture.
		/// </summary>
		public void RecordLegendToPicture()
		{
			using var pictureRecorder = new SKPictureRecorder();
			// Recording is clipped to a 700 by 700 cull rectangle. Content is placed after the
			// translation below.
			var canvas = pictureRecorder.BeginRecording(new SKRect(0, 0, 700, 700));

			// write the legend
			canvas.Translate(Translation, Translation);
			// The bounds are reset on every recording, so earlier calls do not leak into this one.
			MinX = 0;
			MinY = 0;
			if (Orientation == Orientation.Vertical)
			{
				MaxX = AspectRatio;
				MaxY = 1;
			}
			else
			{
				MaxX = 1;
				MaxY = AspectRatio;
			}

			if (Flip)
			{
				var flipX = Orientation == Orientation.Vertical ? AspectRatio * 0.5f : 0.5f;
				var flipY = Orientation == Orientation.Vertical ? 0.5f : AspectRatio * 0.5f;
				// Rotating by pi about the bar's centre flips it end to end while keeping it in
				// the same rectangle.
				var matrix = SKMatrix.CreateRotation((float) Math.PI, flipX, flipY);

				canvas.DrawPicture(Scale.GetScalePicture(Orientation), ref matrix);
			}
			else
			{
				canvas.DrawPicture(Scale.GetScalePicture(Orientation));
			}

			if (DrawLabels)
			{
				// The three-component SKColor is fully opaque, so the alpha of LabelColor is not
				// used.
				var labelColor = new SKColor(LabelColor.Red, LabelColor.Green, LabelColor.Blue);
				var labelStyle = new Style
				{
					FontFamily = LabelFontName,
					FontItalic = LabelItalic,
					FontSize = LabelSize,
					TextColor = labelColor,
					FontWeight = LabelBold ? 700 : 400
				};
				var labelOpts = new TextPaintOptions { IsAntialias = AntialiasText, LcdRenderText = false };

				var labelAlign = LabelHorizontalAlignment switch
				{
					HorizontalAlignment.Left => TextAlignment.Left,
					HorizontalAlignment.Right => TextAlignment.Right,
					_ => TextAlignment.Center
				};
				var tb = new TextBlock
				{
					Alignment = labelAlign,
					MaxLines = 1
				};
				float widest = 0;
				// Each label is measured on its own and the block is cleared afterwards, so widths
				// do not add up across labels.
				foreach (var l in Labels)
				{
					tb.AddText(l, labelStyle);
					var measuredWidth = tb.MeasuredWidth;
					widest = measuredWidth > widest ? measuredWidth : widest;
					tb.Clear();
				}

				DrawLabelsToCanvas(canvas, labelStyle, labelOpts, labelAlign, widest);
			}

			// The title is drawn after the labels because its placement uses MinX..MaxY, which by
			// then include the label extents.
			DrawTitleToCanvas(canvas);

			// Replaces any previous picture. This value is what RecordPictureToBytes draws.
			Picture = pictureRecorder.EndRecording();
		}

		private void DrawLabelsToCanvas(SKCanvas canvas, Style labelStyle, TextPaintOptions labelOpts, TextAlignment labelAlign, float widest)
		{
			// rotated angle, in degrees, needs to be [-180, 180]
			var rotated = Orientation == Orientation.Horizontal ? LabelAngle + 90f : LabelAngle;
			// Brings the angle into [-180, 180) so the sign and magnitude checks below work. For
			// example, LabelAngle 270 gives 450 % 360 = 90, minus 180 = -90. Horizontal legends
			// add 90 first so that angle 0 reads along the bar.
			rotated += 180;
			rotated %= 360;
			rotated -= 180;

			// slope for labels to be read from left to right
			var cos = (float) Math.Cos(rotated * (Math.PI / 180));
			var sin = (float) Math.Sin(rotated * (Math.PI / 180));

			float offX, offY, xStart, yStart;
			// the distance from the center text edge to the upper edge
			// it is used to make sure that the label is vertically aligned
			var upper = LabelVerticalAlignment switch
			{
				VerticalAlignment.Top => 0,
				VerticalAlignment.Bottom => -LabelSize,
				_ => -0.5f * LabelSize,
			} * sin;
			var leftCorrection = LabelVerticalAlignment switch
			{
				VerticalAlignment.Top => 0,
				VerticalAlignment.Bottom => -LabelSize,
				_ => -0.5f * LabelSize,
			} * cos;
			if (Orientation == Orientation.Horizontal)
			{
				xStart = 0;
				// Horizontal alignment is applied along the rotated reading direction, using the
				// widest label so that all labels share one anchor.
				offX = LabelHorizontalAlignment switch
				{
					HorizontalAlignment.Left => 0,
					HorizontalAlignment.Center or HorizontalAlignment.Stretch => -widest * cos / 2,
					_ => -widest * cos
				};
				if (LabelSide == Side.Bottom)
				{
					yStart = AspectRatio;
					// When the text slopes back toward the bar, it is pushed away by the vertical
					// extent of the widest label so it does not overlap the bar.
					offY = rotated > 0 ? widest * sin : 0;
				}
				else
				{
					yStart = 0;
					offY = rotated < 0 ? widest * sin : 0;
				}
			}
			else
			{
				yStart = 0;
				offY = LabelHorizontalAlignment switch
				{
					HorizontalAlignment.Left => 0,
					HorizontalAlignment.Center or HorizontalAlignment.Stretch => widest * sin / 2,
					_ => widest * sin
				};
				if (LabelSide == Side.Left)
				{
					xStart = 0;
					// On the left side, text that runs rightward (|angle| < 90) is moved left by
					// its projected width so it ends before the bar.
					offX = Math.Abs(rotated) < 90 ? -widest * cos : 0;
				}
				else
				{
					xStart = AspectRatio;
					offX = Math.Abs(rotated) > 90 ? -widest * cos : 0;
				}
			}

			var bx = LabelXOffset + xStart + offX + upper;
			var by = -LabelYOffset + yStart + offY + leftCorrection;

			var xMaxLocal = 0f;
			var yMaxLocal = 0f;
			var xMinLocal = 0f;
			var yMinLocal = 0f;
			// one is allowed to skip the min and max labels, without changing the position of the rest
			var labelsWithPositions = Labels.Zip(UseCenteredLabels ? Scale.CenteredLabelPositions : Scale.LabelPositions, (label, pos) => (label, pos)).ToArray();
			for (var index = 0; index < labelsWithPositions.Length; index++)
			{
				// Only the first and last entries of the paired array count as min and max. With a
				// single label, LabelMin and LabelMax both apply to it.
				if (index == 0 && !LabelMin)
				{
					continue;
				}

				if (index == labelsWithPositions.Length - 1 && !LabelMax)
				{
					continue;
				}

				var (l, pos) = labelsWithPositions[index];
				// Label positions run from 0 to 1. Unflipped, they are inverted so position 0 sits
				// at the far end of the bar (y = 1 when vertical). When flipped, the scale picture
				// is turned by 180 degrees, so the raw position already matches it.
				var position = !Flip ? (float) (1 - pos) : (float) pos;
				var tb = new TextBlock
				{
					Alignment = labelAlign,
					MaxLines = 1
				};
				tb.AddText(l, labelStyle);
				var measuredWidth = tb.MeasuredWidth;

				// The width is capped at the widest label only after measuring, so all labels
				// align inside a box of the same width and form a column.
				tb.MaxWidth = widest;
				var xPos = bx;
				var yPos = by;
				if (Orientation == Orientation.Horizontal)
				{
					xPos += position;
				}
				else
				{
					yPos += position;
				}

				canvas.Save();
				canvas.RotateDegrees(-rotated, xPos, yPos);

				var point = new SKPoint(xPos, yPos);
				tb.Paint(canvas, point, labelOpts);

				canvas.Restore();

				// Bounds are computed from the four corners of the rotated label box, not from the
				// unrotated text. The canvas rotation is undone by Restore before this point.
				var (newMax, newMin, newMaxY, newMinY) = GetBoundaries(xPos, yPos, cos, sin, widest);
				xMaxLocal = Math.Max(xMaxLocal, newMax);
				xMinLocal = Math.Min(xMinLocal, newMin);
				yMaxLocal = Math.Max(yMaxLocal, newMaxY);
				yMinLocal = Math.Min(yMinLocal, newMinY);
			}

			// set the new bounds
			MaxX = Math.Max(MaxX, xMaxLocal);
			MinX = Math.Min(MinX, xMinLocal);
			MaxY = Math.Max(MaxY, yMaxLocal);
			MinY = Math.Min(MinY, yMinLocal);
		}

		/// <summary>
		/// Returns (maxX, minX, maxY, minY). Every result includes 0 because the accumulators start
		/// there, so the legend origin is always inside the bounds.
		/// </summary>
		private BoundsToDraw GetBoundaries(float xPos, float yPos, float cos, float sin, float width)
		{
			//get start point and end point
			// it does not matter if the start point is actually the end point actually
			var xMax = 0f;
			var yMax = 0f;
			var xMin = 0f;
			var yMin = 0f;
			// consider text length of width in rotation, the starting position is included
			xMax = Math.Max(xMax, xPos);
			xMin = Math.Min(xMin, xPos);
			// end position due to rotation, only need the cos
			var e1X = xPos + cos * width;
			xMax = Math.Max(xMax, e1X);
			xMin = Math.Min(xMin, e1X);
			// other end position due to rotations with cos and sin, end position of last letter
			var e2X = xPos + cos * width + sin * LabelSize;
			xMax = Math.Max(xMax, e2X);
			xMin = Math.Min(xMin, e2X);
			// top end position of first letter
			var e3X = xPos + sin * LabelSize;
			xMax = Math.Max(xMax, e3X);
			xMin = Math.Min(xMin, e3X);
			yMax = Math.Max(yMax, yPos);
			yMin = Math.Min(yMin, yPos);
			// consider text length with rotation, no sign change needed for rotation, since just direction, not position
			var e2Y = (yPos - sin * width);
			yMax = Math.Max(yMax, e2Y);
			yMin = Math.Min(yMin, e2Y);
			var e3Y = (yPos - sin * width) + (cos * LabelSize);
			yMax = Math.Max(yMax, e3Y);
			yMin = Math.Min(yMin, e3Y);
			var e4Y = yPos + cos * LabelSize;
			yMax = Math.Max(yMax, e4Y);
			yMin = Math.Min(yMin, e4Y);
			return (xMax, xMin, yMax, yMin);
		}

		private void DrawTitleToCanvas(SKCanvas canvas)
		{
			var tb = new TextBlock();
			var title = Title;
			// The title is parsed as Markdown into styled runs, which are appended in order.
			foreach (var (text, style) in ProcessMarkdownForTitle(title))
			{
				tb.AddText(text, style);
			}

			tb.Alignment = TitleHorizontalAlignment switch
			{
				HorizontalAlignment.Left => TextAlignment.Left,
				HorizontalAlignment.Right => TextAlignment.Right,
				_ => TextAlignment.Center
			};

			var measuredWidth = tb.MeasuredWidth;
			var measuredHeight = tb.MeasuredHeight;

			var xPos = TitleXOffset;
			var yPos = -TitleYOffset;

			// Side titles are aligned vertically along the legend. Top and bottom titles are
			// aligned horizontally instead.
			if (TitleSide == Side.Left || TitleSide == Side.Right)
			{
				yPos += TitleVerticalAlignment switch
				{
					VerticalAlignment.Top => MinY,
					VerticalAlignment.Bottom => MaxY - measuredHeight,
					_ => (MinY + MaxY - measuredHeight) / 2
				};
			}
			else
			{
				xPos += TitleHorizontalAlignment switch
				{
					HorizontalAlignment.Left => MinX,
					HorizontalAlignment.Right => MaxX - measuredWidth,
					_ => (MinX + MaxX - measuredWidth) / 2
				};
			}

			xPos += TitleSide switch
			{
				Side.Left => MinX - measuredWidth,
				Side.Right => MaxX,
				_ => 0
			};

			// For vertical legends, the top and bottom titles are placed against the bar extent (0
			// to 1) rather than against the label bounds.
			yPos += TitleSide switch
			{
				Side.Left or Side.Right => 0,
				Side.Bottom => Orientation == Orientation.Vertical ? 1 : MaxY,
				_ => Orientation == Orientation.Vertical ? -measuredHeight : MinY - measuredHeight
			};

			var textOpts = new TextPaintOptions
			{
				IsAntialias = AntialiasText,
				LcdRenderText = false,
			};

			tb.Paint(canvas, new SKPoint(xPos, yPos), textOpts);

			// update boundaries
			if (MaxX < xPos + measuredWidth)
			{
				MaxX = xPos + measuredWidth;
			}

			if (MaxY < yPos + measuredHeight)
			{
				MaxY = yPos + measuredHeight;
			}

			if (MinX > xPos)
			{
				MinX = xPos;
			}

			if (MinY > yPos)
			{
				MinY = yPos;
			}
		}

		 /// <summary>
		 /// Needs to be kept in sync with the one in <see cref="TalteNix.ML.Base"/>
		 /// </summary>
		 public const float BoundsSize = 100;

		/// <summary>
		/// Needs to be kept in sync with the one <see cref="TalteNix.ML.Base"/>
		/// </summary>
		public const float Translation = 300;

		/// <summary>
		/// This is the factor by which the image is made bigger than it strictly needs to be when the
		/// legend is also added.
		/// </summary>
		private const float BorderFactor = 3;

		private IEnumerable<MeasuredTextItem> ProcessMarkdownForTitle(string title)
		{
			var titleColor = new SKColor(TitleColor.Red, TitleColor.Green, TitleColor.Blue);
			// The base style is plain. Bold and italic come only from Markdown emphasis inside
			// Title.
			var titleStyle = new Style
			{
				FontFamily = TitleFontName,
				FontItalic = false,
				FontSize = TitleSize,
				TextColor = titleColor,
				FontWeight = 400
			};

			// Soft line breaks become hard breaks, so a newline in Title starts a new line in the
			// legend.
			var pipeline = new MarkdownPipelineBuilder()
				.UseEmphasisExtras(EmphasisExtraOptions.Strikethrough | EmphasisExtraOptions.Subscript |
				                   EmphasisExtraOptions.Superscript | EmphasisExtraOptions.Inserted | EmphasisExtraOptions.Marked)
				.UseSoftlineBreakAsHardlineBreak()
				.Build();
			var document = Markdig.Markdown.Parse(title, pipeline);
			var labelProcessor = new MarkdownToRtk(document, titleStyle);
			return labelProcessor.Build();
		}

		/// <summary>
		/// Records the picture to bytes.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <returns></returns>
		public byte[] RecordPictureToBytes(uint width, uint height)
		{
			// Fix aspect, the bounds are too small for direct correct representation in raster image
			// We need to scale it correctly
			// That is, divide it by the orientation
			var legendWidth = MaxX - MinX;
			var legendHeight = MaxY - MinY;
			
			// Both scales are computed and the smaller one is used to keep the aspect ratio. For
			// example, a 0.2 by 1 legend in a 100 by 100 image gives scales of 500 and 100, so 100
			// is used and the legend becomes 20 by 100.
			var scaleX = width / legendWidth;
			var scaleY = height / legendHeight;
			
			var minScaling = Math.Min(scaleX, scaleY);
			// One pixel is added so that edges landing exactly on the last pixel are not cut.
			var sizedWidth = legendWidth * minScaling + 1;
			var sizedHeight = legendHeight * minScaling + 1;

			// Center it
			var t1 = SKMatrix.CreateTranslation(-(MinX + Translation), -(MinY + Translation));
			var scale = SKMatrix.CreateScale(minScaling, minScaling);
			// Half of the free space on each axis centres the legend. With a 20-pixel-wide legend
			// in 100 pixels, the offset is (100 - 21) / 2 = 39.5.
			var t2 = SKMatrix.CreateTranslation((width - sizedWidth) / 2, (height - sizedHeight) / 2);
			var m = t1.PostConcat(scale).PostConcat(t2);

			// The bitmap is 32-bit BGRA with premultiplied alpha, so the returned array holds
			// width * height * 4 bytes in that layout.
			using var bitmap = new SKBitmap(new SKImageInfo { ColorType = SKColorType.Bgra8888, Height = (int)height, Width = (int)width, AlphaType = SKAlphaType.Premul});
			using var canvas = new SKCanvas(bitmap);
			// Clearing to transparent means the areas the legend does not cover stay empty.
			canvas.Clear();
			canvas.Save();
			canvas.SetMatrix(m);
			canvas.DrawPicture(Picture);
			canvas.Restore();
			canvas.Flush();
			// The pixels are read before the bitmap is disposed at the end of the using scope.
			return bitmap.Bytes;
		}
	}
}
