/*
 * Draws the normal tick marks, then writes a number label for each tick, using the text font
 * settings inherited by the element.
 */
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TextFormattingMode = System.Windows.Media.TextFormattingMode;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// TickBar that supports number rendering
    /// </summary>
    public class NumberedTickBar : System.Windows.Controls.Primitives.TickBar
    {
        /// <summary>
        /// Draw the tick bar
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            var family = TextElement.GetFontFamily(this);
            var style = TextElement.GetFontStyle(this);
            var weight = TextElement.GetFontWeight(this);
            var emSize = TextElement.GetFontSize(this);
            var stretch = TextElement.GetFontStretch(this);
            var foreground = TextElement.GetForeground(this);

            var typeface = new Typeface(family, style, weight, stretch);
            // Labels count from 0 up to Maximum − Minimum, not from Minimum itself, and step by
            // TickFrequency.
            var drawDistance = Maximum - Minimum;

            FormattedText markString = null;
            double x = 0;

            for (var tick = 0.0; tick <= drawDistance; tick += TickFrequency)
            {
                markString = new FormattedText(tick.ToString(), Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, emSize, foreground);
                // x goes back to the left edge only when the current label value equals Minimum.
                // Otherwise each label moves right by ActualWidth divided by the number of
                // intervals. Example: width 200, distance 10 and frequency 2 give 5 intervals, so
                // labels sit 40 apart.
                if (Minimum == tick)
                    x = 0;
                else
                    x = x + this.ActualWidth / (drawDistance / TickFrequency);
                // The text's top-left corner is placed at the bottom edge and shifted 3 units
                // left, so the label hangs below its tick.
                dc.DrawText(markString, new Point(x - 3, this.ActualHeight));
            }
        }
    }
}
