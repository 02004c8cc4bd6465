/*
 * Shows a draggable dial bound to a double Azimuth dependency property. Dragging rotates the dial
 * element from the pointer's angle around the control's centre and then sets Azimuth. A change to
 * Azimuth raises ValueChanged and, unless Thumb is mid-drag, rotates the dial so that its rotation
 * equals Azimuth minus 90.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for CompactDirectionDial.xaml
    /// </summary>
    public partial class CompactDirectionDial : UserControl
    {
        /// <summary>
        /// New values pass through CoerceValue and then OnValueChanged. Both static callbacks cast
        /// d to this control and forward to the virtual instance methods, so a subclass changes the
        /// behaviour by overriding those methods.
        /// </summary>
        public static readonly DependencyProperty AzimuthProperty =
            DependencyProperty.Register("Azimuth", typeof(double), typeof(CompactDirectionDial),
            new UIPropertyMetadata(0.0,
                OnValueChanged,
                CoerceValue));

        public CompactDirectionDial()
        {
            InitializeComponent();
        }

        public event PropertyChangedCallback ValueChanged;

        public double Azimuth
        {
            get { return (double)GetValue(AzimuthProperty); }
            set { SetValue(AzimuthProperty, value); }
        }

        public static object CoerceValue(DependencyObject d, object baseValue)
        {
            return (d as CompactDirectionDial).CoerceValue(baseValue);
        }

        protected virtual object CoerceValue(object baseValue)
        {
            return (double)baseValue;
        }

        protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);

            // Azimuth 0 gives rotation -90, which is wrapped to 270. Each wrap adds or subtracts
            // 360 only once, so Azimuth 900 leaves a rotation of 450.
            if (!Thumb.IsDragging)
            {
                double new_rotation = Azimuth - 90;
                if (new_rotation > 360)
                    new_rotation -= 360;
                else if (new_rotation < 0)
                    new_rotation += 360;
                dial.RenderTransform = new RotateTransform(new_rotation);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CompactDirectionDial).OnValueChanged(e);
        }

        /// <summary>
        /// Uses the absolute pointer position rather than the drag deltas. Azimuth ends 90 degrees
        /// past the dial rotation, so it runs clockwise on screen: a pointer below centre gives
        /// rotation 90 and Azimuth 180.
        /// </summary>
        private void Button_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Compute angle
            double old_angle = Math.Atan2(Mouse.GetPosition(this).X - this.ActualWidth / 2f,
                    Mouse.GetPosition(this).Y - this.ActualHeight / 2f) * (180.0 / Math.PI);

            // Prepare new angle
            double new_angle = 90 - old_angle;
            if (new_angle > 360)
                new_angle -= 360;
            else if (new_angle < 0)
                new_angle += 360;
            dial.RenderTransform = new RotateTransform(new_angle);
            new_angle += 90;
            if (new_angle > 360)
                new_angle -= 360;
            else if (new_angle < 0)
                new_angle += 360;

            Azimuth = new_angle;
        }
    }
}
