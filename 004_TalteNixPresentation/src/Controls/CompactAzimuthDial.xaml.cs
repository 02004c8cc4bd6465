/*
 * Shows a dial the user turns by dragging, kept in step with a double Azimuth dependency property.
 * A drag turns the pointer position into an angle around the control's centre, rotates the dial
 * element directly and writes Azimuth. Any change to Azimuth raises ValueChanged and, when Thumb
 * is not dragging, rotates the dial to match. Coercion goes through an overridable hook that
 * returns the value unchanged.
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
    /// Interaction logic for CompactAzimuthDial.xaml
    /// </summary>
    public partial class CompactAzimuthDial : UserControl
    {
        public static readonly DependencyProperty AzimuthProperty =
            DependencyProperty.Register("Azimuth", typeof(double), typeof(CompactAzimuthDial),
            new UIPropertyMetadata(0.0,
                OnValueChanged,
                CoerceValue));

        /// <summary>
        /// No default is given, so ThumbStyle starts as null.
        /// </summary>
        public static readonly DependencyProperty ThumbStyleProperty =
            DependencyProperty.Register("ThumbStyle", typeof(Style), typeof(CompactAzimuthDial));


        public CompactAzimuthDial()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised from OnValueChanged with this control and the property's change arguments, before
        /// the dial is rotated.
        /// </summary>
        public event PropertyChangedCallback ValueChanged;

        public double Azimuth
        {
            get { return (double)GetValue(AzimuthProperty); }
            set { SetValue(AzimuthProperty, value); }
        }

        public Style ThumbStyle
        {
            get { return GetValue(ThumbStyleProperty) as Style; }
            set { SetValue(ThumbStyleProperty, value); }
        }

        public static object CoerceValue(DependencyObject d, object baseValue)
        {
            return (d as CompactAzimuthDial).CoerceValue(baseValue);
        }

        /// <summary>
        /// Unboxes and returns the value as is; a subclass can override this to clamp or wrap
        /// Azimuth.
        /// </summary>
        protected virtual object CoerceValue(object baseValue)
        {
            return (double)baseValue;
        }

        protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);

            // During a drag the drag handler has already set the transform. Example: Azimuth 45
            // gives 45 - 90 = -45, which is wrapped once to 315.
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
            (d as CompactAzimuthDial).OnValueChanged(e);
        }

        /// <summary>
        /// Reads the pointer's absolute position relative to this control rather than the drag
        /// deltas. Atan2 takes X first, so the angle is measured from straight down toward the
        /// right, in degrees between -180 and 180.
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
            // Pointer below centre: angle 0, rotation 90, Azimuth 180. Pointer right of centre:
            // angle about 90, rotation about 0, Azimuth about 90.
            new_angle += 90;
            if (new_angle > 360)
                new_angle -= 360;
            else if (new_angle < 0)
                new_angle += 360;

            Azimuth = new_angle;
        }

    }
}
