/*
 * Lets the user set an azimuth by dragging a dial thumb or by clicking compass ticks and cardinal
 * labels, and sets Inclination and Scale from clicks on their tick labels. All clicked text is
 * parsed with en-US number format, independent of the user's culture. The azimuth is not wrapped
 * to 0–360. CompleteRotations counts how many times a drag has crossed north, and the azimuth
 * grows or shrinks by 360 for each crossing. When that count changes, every compass tick's Tag is
 * shifted by the same multiple of 360. Azimuth changes raise ValueChanged and, except during a
 * drag, rotate the dial to match.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// A ribbon editor to edit Azimuth and Inclination.
    /// </summary>
    public partial class AzimuthInclinationRibbonEditor : UserControl
    {
        public static readonly DependencyProperty AzimuthProperty =
                                DependencyProperty.Register("Azimuth",
                                                            typeof(double),
                                                            typeof(AzimuthInclinationRibbonEditor),
                                                            new FrameworkPropertyMetadata(0.0,
                                                                                          OnAzimuthChanged));

        public double Azimuth
        {
            get => (double)GetValue(AzimuthProperty);
            set => SetValue(AzimuthProperty, value);
        }

        public static readonly DependencyProperty InclinationProperty =
                                DependencyProperty.Register("Inclination",
                                                            typeof(double),
                                                            typeof(AzimuthInclinationRibbonEditor),
                                                            new FrameworkPropertyMetadata(0.0));

        public double Inclination
        {
            get => (double)GetValue(InclinationProperty);
            set => SetValue(InclinationProperty, value);
        }

        public static readonly DependencyProperty ScaleProperty =
                                DependencyProperty.Register("Scale",
                                                            typeof(double),
                                                            typeof(AzimuthInclinationRibbonEditor),
                                                            new FrameworkPropertyMetadata(1.0));

        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        public static readonly DependencyProperty CompleteRotationsProperty =
                                DependencyProperty.Register("CompleteRotations",
                                                            typeof(int),
                                                            typeof(AzimuthInclinationRibbonEditor),
                                                            new FrameworkPropertyMetadata(0,
                                                                                          OnCompleteRotationsChanged));

        public int CompleteRotations
        {
            get => (int)GetValue(CompleteRotationsProperty);
            set => SetValue(CompleteRotationsProperty, value);
        }

        public AzimuthInclinationRibbonEditor()
        {
            InitializeComponent();

            // Dependency property callbacks fire only when the value differs. Setting Azimuth to 1
            // and then back to 0 forces OnAzimuthChanged to run and place the dial: 0 - 90 gives
            // -90, which wraps to 270.
            CompleteRotations = default;
            Azimuth = 1;
            Azimuth = default;
        }

        /// <summary>
        /// Raised from OnAzimuthChanged before the dial is updated, with the editor as sender and
        /// the old and new Azimuth in the event arguments.
        /// </summary>
        public event PropertyChangedCallback ValueChanged;

        private static void OnAzimuthChanged(DependencyObject obj,
                                            DependencyPropertyChangedEventArgs e)
        {
            var ribbonEditor = obj as AzimuthInclinationRibbonEditor;
            if (ribbonEditor is null)
                return;

            if (ribbonEditor.ValueChanged != null)
                ribbonEditor.ValueChanged(ribbonEditor, e);

            // During a drag, Thumb_DragDelta has already rotated the dial to follow the mouse, so
            // the dial is left alone here.
            if (!ribbonEditor.Thumb.IsDragging)
            {
                // A dial rotation of 0 corresponds to azimuth 90, as Thumb_DragDelta shows. Only
                // one wrap is applied: Azimuth 45 gives -45 and then 315, and Azimuth 400 gives
                // 310.
                var value = ribbonEditor.Azimuth - 90;

                if (value > 360)
                    value -= 360;
                else if (value < 0)
                    value += 360;

                ribbonEditor.dial.RenderTransform = new RotateTransform(value);
            }
        }

        private static void OnCompleteRotationsChanged(DependencyObject obj,
                                                       DependencyPropertyChangedEventArgs e)
        {
            var ribbonEditor = obj as AzimuthInclinationRibbonEditor;
            if (ribbonEditor is null)
                return;

            // Only Path and TextBlock children of Compass are shifted. Tags that do not parse as
            // numbers stay as they are.
            var ticks = ribbonEditor.Compass.Children.OfType<Path>();
            var cardinalText = ribbonEditor.Compass.Children.OfType<TextBlock>();
            var elements = ticks.Concat<FrameworkElement>(cardinalText.Cast<FrameworkElement>());

            foreach (var element in elements)
            {
                var value = ribbonEditor.TryParse(element.Tag.ToString());
                if (value.HasValue)
                {
                    // Old turns are removed and new ones added: a tick tagged "90" becomes "450"
                    // when CompleteRotations goes from 0 to 1. The en-US format matches what
                    // TryParse expects on the next click.
                    var nextAzimuth = value.Value - 360 * (int)e.OldValue + 360 * (int)e.NewValue;
                    element.Tag = nextAzimuth.ToString(new CultureInfo("en-US").NumberFormat);
                }
            }
        }

        private void CardinalText_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as TextBlock;
            if (control is null || control.Tag is null)
                return;

            TryParseAzimuth(control.Tag.ToString());
        }

        private void Tick_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as Path;
            if (control is null || control.Tag is null)
                return;

            TryParseAzimuth(control.Tag.ToString());
        }

        /// <summary>
        /// Inclination and scale labels are read from their Text. Azimuth ticks and cardinal labels
        /// use Tag, which OnCompleteRotationsChanged keeps in step with the current turn.
        /// </summary>
        private void InclinationTickText_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as TextBlock;
            if (control is null || control.Text is null)
                return;

            TryParseInclination(control.Text);
        }

        private void ScaleTickText_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as TextBlock;

            if (control is null || control.Text is null)
                return;

            var value = TryParse(control.Text);
            if (value.HasValue)
                Scale = value.Value;
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var x = Mouse.GetPosition(AzimuthDial).X;
            var y = Mouse.GetPosition(AzimuthDial).Y;

            // Atan2 receives the x offset first, so the angle is measured from the downward y
            // axis. 90 minus that angle gives a dial rotation in [-90, 270): the mouse to the
            // right gives 0, above gives -90 and below gives 90.
            var angleInRadians = Math.Atan2(x - AzimuthDial.ActualWidth / 2,
                                            y - AzimuthDial.ActualHeight / 2);
            var angleInDegrees = 90 - (angleInRadians * (180 / Math.PI));

            dial.RenderTransform = new RotateTransform(angleInDegrees);
            // Adding 90 turns the rotation into a compass azimuth in [0, 360) with north at the
            // top: above gives 0, right 90, below 180 and left 270.
            angleInDegrees += 90;

            if (angleInDegrees == Azimuth)
                return;

            // Moving from the fourth quadrant into the first crosses north clockwise and adds a
            // turn; the reverse move removes one. With Azimuth 350 and the mouse at 10,
            // CompleteRotations becomes 1 and Azimuth becomes 370. The next delta at 20 treats 370
            // as first quadrant, so Azimuth becomes 380.
            if (IsFirstQuadrant(angleInDegrees) && IsFourthQuadrant(Azimuth))
                ++CompleteRotations;

            if (IsFirstQuadrant(Azimuth) && IsFourthQuadrant(angleInDegrees))
                --CompleteRotations;

            // This assignment raises ValueChanged, but OnAzimuthChanged skips the dial because the
            // thumb is dragging.
            Azimuth = angleInDegrees + 360 * CompleteRotations;
        }

        private void TryParseAzimuth(string value)
        {
            var parsed = TryParse(value);
            if (parsed.HasValue)
                Azimuth = parsed.Value;
        }

        private void TryParseInclination(string value)
        {
            var parsed = TryParse(value);
            if (parsed.HasValue)
                Inclination = parsed.Value;
        }

        /// <summary>
        /// NumberStyles.Any with en-US format also accepts thousands separators, signs and
        /// surrounding whitespace. Null or unparsable text returns null, so a click on such a label
        /// changes nothing.
        /// </summary>
        private double? TryParse(string value)
        {
            var result = 0.0;
            var success = double.TryParse(value,
                                          NumberStyles.Any,
                                          new CultureInfo("en-US").NumberFormat,
                                          out result);

            if (!success)
                return null;

            return result;
        }

        private bool IsFirstQuadrant(double angle)
        {
            // C# % keeps the sign, so -450 becomes -90 and then 270. Exactly 360 becomes 0, which
            // counts as first quadrant, like north.
            if (Math.Abs(angle) >= 360)
                angle = angle % 360;

            if (angle < 0)
                angle += 360;

            if ((angle >= 0) && (angle <= 90))
                return true;

            return false;
        }

        private bool IsFourthQuadrant(double angle)
        {
            // North (0 or any multiple of 360) is kept out of the fourth quadrant so that it is not
            // in both quadrants. Otherwise a drag from 0 to 10 would count a full turn.
            if (angle % 360 == 0)
                return false;

            if (Math.Abs(angle) > 360)
                angle = angle % 360;

            if (angle < 0)
                angle += 360;

            // After the reduction above, -90 and 630 both become 270, and 270 itself counts as
            // fourth quadrant.
            if ((angle >= 270) && (angle <= 360))
                return true;

            return false;
        }
    }
}
