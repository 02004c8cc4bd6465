/*
 * A WPF control that edits a heading and a dip value. Heading changes come from dragging a thumb
 * around a dial, from clicking cardinal labels or tick paths, or from a command with a string
 * parameter. Dip changes come from clicking dip tick text or from its command. Every string input
 * goes through TryParse with en-US number rules, and text that fails to parse leaves the value
 * unchanged. When Heading changes from outside, OnHeadingChanged rotates the dial; it skips that
 * step during a drag because Thumb_DragDelta has already rotated it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalteNix.Presentation.Utilities;

namespace TalteNix.Presentation.Controls
{
    public partial class HeadingDipRibbonEditor
    {
        // Using a DependencyProperty as the backing store for Dip. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DipProperty =
            DependencyProperty.Register("Dip", typeof(double), typeof(HeadingDipRibbonEditor), new FrameworkPropertyMetadata(0.0));

        // Using a DependencyProperty as the backing store for Heading. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeadingProperty =
            DependencyProperty.Register("Heading", typeof(double), typeof(HeadingDipRibbonEditor), new FrameworkPropertyMetadata(0.0, OnHeadingChanged));

        public HeadingDipRibbonEditor()
        {
            InitializeComponent();
            // Both commands take the raw string parameter and route it through the same parsing as
            // mouse clicks.
            this.SetHeadingCommand = TalteNix.Wpf.Light.Mvvm.Command.CreateSyncParam<string>(SetHeadingExecuted);
            this.SetDipCommand = TalteNix.Wpf.Light.Mvvm.Command.CreateSyncParam<string>(SetDipExecuted);

            // Hack to populate values to update pitch compass on load
            this.SetCurrentValue(HeadingProperty, 1.0);
            // Heading defaults to 0, so setting it to 0 alone would raise no change callback;
            // going through 1 first makes OnHeadingChanged rotate the dial to 270 degrees (0 - 90
            // + 360).
            this.SetCurrentValue(HeadingProperty, 0.0);
        }

        public TalteNix.Wpf.Light.Mvvm.INotifyCommand SetHeadingCommand { get; private set; }

        public TalteNix.Wpf.Light.Mvvm.INotifyCommand SetDipCommand { get; private set; }

        public double Dip
        {
            get => (double)this.GetValue(DipProperty);
            set => this.SetValue(DipProperty, value);
        }

        public double Heading
        {
            get => (double)this.GetValue(HeadingProperty);
            set => this.SetValue(HeadingProperty, value);
        }

        /// <summary>
        /// Pairs each TextBlock in SliderGrid whose name starts with "Tick" with the value at the
        /// same index, in the order GetChildren returns them, so values needs at least as many
        /// entries as there are ticks. A format is used as a composite string such as "{0:F1}";
        /// without one the value is printed with the current culture.
        /// </summary>
        public void SetTickValues(List<double> values, string? format = null)
        {
            foreach (var text in SliderGrid.GetChildren<TextBlock>()
                         .Where(x => x.Name.StartsWith("Tick"))
                         .Select((x, i) => new { Tick = x, Value = values[i] })
                         .ToList())
            {
                text.Tick.Text = string.IsNullOrEmpty(format) ? text.Value.ToString() : string.Format(format, text.Value);
            }
        }

        private static void OnHeadingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is not HeadingDipRibbonEditor headingEditor)
            {
                return;
            }

            // Update the dial dragging from external source, dont need to call update here after updating the dial
            if (!headingEditor.Thumb.IsDragging)
            {
                // Offset the 360 degree heading (arbitary offset to control the heading)
                var angle = headingEditor.Heading - 90.0;
                // A single wrap is applied. Heading 30 gives -60 then 300, and heading 500 gives
                // 410 then 50.
                if (angle > 360.0)
                {
                    angle -= 360.0;
                }
                else if (angle < 0.0)
                {
                    angle += 360.0;
                }

                // Rotate the heading control
                headingEditor.dial.RenderTransform = new RotateTransform(angle);
            }
        }

        private void SetDipExecuted(string parameter)
        {
            if (this.TryParse(parameter) is double newDip)
            {
                this.Dip = newDip;
            }
        }

        private void SetHeadingExecuted(string parameter)
        {
            if (this.TryParse(parameter) is double newHeading)
            {
                this.Heading = newHeading;
            }
        }

        /// <summary>
        /// Atan2 gets the horizontal offset first, so the angle is measured from the downward axis.
        /// Mouse above the centre gives -90, so the heading is 0; mouse to the right gives 0, so
        /// the heading is 90; mouse below gives heading 180. Headings stay within 0 to 360.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // work out the angle of rotation
            var angle = 90.0 -
                        (Math.Atan2(
                             Mouse.GetPosition(this.HeadingDial).X - (this.HeadingDial.ActualWidth / 2.0),
                             Mouse.GetPosition(this.HeadingDial).Y - (this.HeadingDial.ActualHeight / 2.0)) *
                         180.0 / Math.PI);

            // rotate the heading control
            this.dial.RenderTransform = new RotateTransform(angle);

            // Remove the offset to get back to 360 degree heading
            angle += 90.0;

            // Exact comparison; setting Heading here raises OnHeadingChanged, which leaves the
            // dial alone because the thumb is dragging.
            if (angle == this.Heading)
            {
                return;
            }

            this.Heading = angle;
        }

        /// <summary>
        /// Parses with NumberStyles.Any and en-US separators whatever the UI culture, so "45.5"
        /// works everywhere. It returns null for null input or on failure.
        /// </summary>
        private double? TryParse(string value)
        {
            var numberFormat = new CultureInfo("EN-US").NumberFormat;
            if (!double.TryParse(value, NumberStyles.Any, numberFormat, out var parsed))
            {
                return null;
            }

            return parsed;
        }

        private void CardinalText_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not TextBlock tb || tb.Tag is null)
            {
                return;
            }

            // The Tag holds the heading this label stands for, as text.
            this.TryParseHeading(tb.Tag.ToString());
        }

        private void Tick_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Path path || path.Tag is null)
            {
                return;
            }
 
            // Tick paths carry their heading in Tag, just like the cardinal labels.
            this.TryParseHeading(path.Tag.ToString());
        }

        private void DipTickText_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not TextBlock tb || tb.Text is null)
            {
                return;
            }

            // Uses the displayed text, which SetTickValues may have formatted; text that en-US
            // parsing rejects makes the click do nothing.
            TryParseDip(tb.Text);
        }

        private void TryParseHeading(string? value)
        {
            var parsed = this.TryParse(value);
            if (parsed != null)
            {
                this.Heading = (double)parsed;
            }
        }

        private void TryParseDip(string? value)
        {
            var parsed = this.TryParse(value);
            if (parsed != null)
            {
                this.Dip = (double)parsed;
            }
        }
    }
}
