/*
 * A user control with a bindable double Value and a slider that shows only while its inner text
 * box has keyboard focus. Gaining focus makes the slider visible and raises the control's ZIndex
 * by one so the slider draws over neighbouring elements. Losing focus or pressing Tab hides it and
 * lowers the ZIndex again. Value changes and coercion go from static metadata callbacks to
 * overridable instance methods, so a subclass can alter values or react to them, and the
 * ValueChanged event is raised after each change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for DoubleSlider.xaml
    /// </summary>
    public partial class DoubleSlider : UserControl
    {
        public DoubleSlider()
        {
            InitializeComponent();
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(DoubleSlider),
                new FrameworkPropertyMetadata(0.0, OnValueChanged, CoerceValue));

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Raised with this control as the sender and the property change arguments, after every
        /// change to Value.
        /// </summary>
        public event PropertyChangedCallback ValueChanged;

        /// <summary>
        /// Only Hidden counts as not visible, so a slider set to Collapsed elsewhere would read as
        /// visible and be treated as already shown.
        /// </summary>
        internal bool SliderVisible
        {
            get
            {
                if (slider.Visibility == Visibility.Hidden)
                {
                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// This static callback is registered in the metadata and forwards to the virtual instance
        /// overload below.
        /// </summary>
        public static object CoerceValue(DependencyObject d, object baseValue)
        {
            return ((DoubleSlider)d).CoerceValue(baseValue);
        }

        protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The base version returns the value unchanged. Overrides can clamp or round it before it
        /// is stored.
        /// </summary>
        protected virtual object CoerceValue(object baseValue)
        {
            return (double)baseValue;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Tab hides the slider before focus moves on. Because HideSlider checks visibility
            // first, the later LostKeyboardFocus does not lower the ZIndex a second time.
            if (e.Key == Key.Tab)
            {
                HideSlider();
            }
            base.OnPreviewKeyDown(e);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DoubleSlider)d).OnValueChanged(e);
        }
        private void ShowSlider()
        {
            // The visibility checks pair each raise with exactly one lowering. For example, a
            // ZIndex of 0 becomes 1 when shown and goes back to 0 when hidden, and repeated focus
            // events do not add up.
            if (!SliderVisible)
            {
                Panel.SetZIndex(this, Panel.GetZIndex(this) + 1);
                slider.Visibility = Visibility.Visible;
            }
        }
        private void HideSlider()
        {
            if (SliderVisible)
            {
                slider.Visibility = Visibility.Hidden;
                Panel.SetZIndex(this, Panel.GetZIndex(this) - 1);
            }
        }
        /// <summary>
        /// These focus handlers belong to the text box declared in the markup; the slider follows
        /// that box's focus.
        /// </summary>
        private void DoubleTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ShowSlider();
        }
        private void DoubleTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            HideSlider();
        }
    }
}
