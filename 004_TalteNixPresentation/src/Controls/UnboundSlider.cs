/*
 * Builds a slider whose normal travel is the SuggestedMin to SuggestedMax span but can be dragged
 * past it, stretching Maximum or Minimum as far as UpperLimit and LowerLimit. OnValueChanged
 * widens the range while the thumb presses against an edge. PreviewMouseUp then shrinks the range
 * back to the suggested span, or leaves a small margin past the released value. The two instance
 * flags let these handlers change Maximum, Minimum and Value without OnMaxMinChanged clamping them
 * back or OnValueChanged re-entering. Every range change recomputes the pixel offsets of the
 * suggested bounds so the template can mark them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalteNix.Wpf.Light.Mvvm;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// サジェッジ距離を超えた場合にも値を設定できるスライドバーです.
    /// </summary>
    public class UnboundSlider : Slider
    {
        /// <summary>
        /// Any change pulls Minimum up to the new value through OnSuggestedMinChanged when Minimum
        /// lies below it.
        /// </summary>
        public static readonly DependencyProperty SuggestedMinProperty = DependencyProperty.Register("SuggestedMin", typeof(double), typeof(UnboundSlider), new PropertyMetadata(double.MinValue, OnSuggestedMinChanged));

        public static readonly DependencyProperty SuggestedMaxProperty = DependencyProperty.Register("SuggestedMax", typeof(double), typeof(UnboundSlider), new PropertyMetadata(double.MaxValue, OnSuggestedMaxChanged));

        /// <summary>
        /// Read-only outside the class and written only through its key. It holds the pixel
        /// distance from Minimum to SuggestedMax, as a left margin for a horizontal slider or a
        /// bottom margin for a vertical one.
        /// </summary>
        private static readonly DependencyPropertyKey SuggestedMaxOffsetPropertyKey = DependencyProperty.RegisterReadOnly("SuggestedMaxOffset", typeof(Thickness), typeof(UnboundSlider), new PropertyMetadata(new Thickness(0)));

        public static readonly DependencyProperty SuggestedMaxOffsetProperty = SuggestedMaxOffsetPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SuggestedMinOffsetPropertyKey = DependencyProperty.RegisterReadOnly("SuggestedMinOffset", typeof(Thickness), typeof(UnboundSlider), new PropertyMetadata(new Thickness(0)));

        public static readonly DependencyProperty SuggestedMinOffsetProperty = SuggestedMinOffsetPropertyKey.DependencyProperty;

        public static readonly DependencyProperty SetValueCommandProperty = DependencyProperty.Register("SetValueCommand", typeof(ICommand), typeof(UnboundSlider), new PropertyMetadata(null));

        /// <summary>
        /// Hard ceiling for Maximum when it is stretched by dragging or on mouse release;
        /// LowerLimit is the matching floor for Minimum.
        /// </summary>
        public static readonly DependencyProperty UpperLimitProperty = DependencyProperty.Register("UpperLimit", typeof(double), typeof(UnboundSlider), new FrameworkPropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty LowerLimitProperty = DependencyProperty.Register("LowerLimit", typeof(double), typeof(UnboundSlider), new FrameworkPropertyMetadata(double.MinValue));

        /// <summary>
        /// Starts Collapsed; after the first Maximum or Minimum change it is only ever Visible or
        /// Hidden.
        /// </summary>
        private static readonly DependencyPropertyKey LowerLimitIndicatorVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("LowerLimitIndicatorVisibility", typeof(Visibility), typeof(UnboundSlider), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty LowerLimitIndicatorVisibilityProperty = LowerLimitIndicatorVisibilityPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey UpperLimitIndicatorVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("UpperLimitIndicatorVisibility", typeof(Visibility), typeof(UnboundSlider), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty UpperLimitIndicatorVisibilityProperty = UpperLimitIndicatorVisibilityPropertyKey.DependencyProperty;

        /// <summary>
        /// While true, OnMaxMinChanged skips clamping Maximum and Minimum to the suggested range,
        /// so this class's own stretching survives.
        /// </summary>
        private bool disableMinMaxCoersion = false;

        /// <summary>
        /// While true, OnValueChanged returns at once, skipping even the base call. This stops the
        /// nested Value changes caused by setting Maximum or Minimum from re-running the stretch
        /// logic.
        /// </summary>
        private bool disableValueCoersion = false;

        static UnboundSlider()
        {
            // Adds OnMaxMinChanged as the change callback for the inherited Maximum and Minimum on
            // this type.
            System.Windows.Controls.Primitives.RangeBase.MaximumProperty.OverrideMetadata(typeof(UnboundSlider), new FrameworkPropertyMetadata(OnMaxMinChanged));
            System.Windows.Controls.Primitives.RangeBase.MinimumProperty.OverrideMetadata(typeof(UnboundSlider), new FrameworkPropertyMetadata(OnMaxMinChanged));
        }

        public UnboundSlider()
        {
            // The method group resolves to the private SetValue(double) overload, so invoking the
            // command assigns Value.
            this.SetValueCommand = Command.CreateSyncParam<double>(this.SetValue);
            // The offsets scale with ActualWidth, so a resize must recompute them.
            this.SizeChanged += (sender, args) => { this.SetSuggestedMaxOffset(); this.SetSuggestedMinOffset(); };
            // On release, Maximum ends either at SuggestedMax or just past Value. Minimum is
            // handled the same way. Clamping is off so these assignments are kept.
            this.PreviewMouseUp += (sender, args) =>
            {
                this.disableMinMaxCoersion = true;
                if (this.Value > this.SuggestedMax)
                {
                    // A margin of a tenth of the suggested span: with SuggestedMin 0, SuggestedMax
                    // 100, Value 130 and UpperLimit 200, Maximum becomes min(130 + 10, 200) = 140.
                    var adjustment = (this.SuggestedMax - this.SuggestedMin) / 10;
                    this.Maximum = Math.Min(this.Value + adjustment, this.UpperLimit);
                }
                else
                {
                    // Value is within the suggested range, so any stretch from dragging is
                    // dropped.
                    this.Maximum = this.SuggestedMax;
                }

                if (this.Value < this.SuggestedMin)
                {
                    var adjustment = (this.SuggestedMax - this.SuggestedMin) / 10;
                    this.Minimum = Math.Max(this.Value - adjustment, this.LowerLimit);
                }
                else
                {
                    this.Minimum = this.SuggestedMin;
                }

                this.disableMinMaxCoersion = false;
            };
        }

        public double SuggestedMax
        {
            get => (double)this.GetValue(SuggestedMaxProperty);
            set => this.SetValue(SuggestedMaxProperty, value);
        }

        public double SuggestedMin
        {
            get => (double)this.GetValue(SuggestedMinProperty);
            set => this.SetValue(SuggestedMinProperty, value);
        }

        public Thickness SuggestedMaxOffset
        {
            get => (Thickness)this.GetValue(SuggestedMaxOffsetProperty);
        }

        public Thickness SuggestedMinOffset
        {
            get => (Thickness)this.GetValue(SuggestedMinOffsetProperty);
        }

        public double UpperLimit
        {
            get => (double)this.GetValue(UpperLimitProperty);
            set => this.SetValue(UpperLimitProperty, value);
        }

        public double LowerLimit
        {
            get => (double)this.GetValue(LowerLimitProperty);
            set => this.SetValue(LowerLimitProperty, value);
        }

        public Visibility LowerLimitIndicatorVisibility
        {
            get => (Visibility)this.GetValue(LowerLimitIndicatorVisibilityProperty);
            private set => this.SetValue(LowerLimitIndicatorVisibilityPropertyKey, value);
        }

        public Visibility UpperLimitIncidatorVisibility
        {
            get => (Visibility)this.GetValue(UpperLimitIndicatorVisibilityProperty);
            private set => this.SetValue(UpperLimitIndicatorVisibilityPropertyKey, value);
        }

        public ICommand SetValueCommand
        {
            get => (ICommand)this.GetValue(SetValueCommandProperty);
            set => this.SetValue(SetValueCommandProperty, value);
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // Set while this method or OnMaxMinChanged is moving an edge, so the nested Value
            // change does not stretch again.
            if (this.disableValueCoersion)
            {
                return;
            }

            base.OnValueChanged(oldValue, newValue);

            this.disableMinMaxCoersion = true;

            var moveDelta = newValue - oldValue;

            // Stretches only while moving up with the thumb within one unit of Maximum. With
            // Maximum 100, a move from 99.5 to 100 adds 0.5, giving 100.5 unless UpperLimit is
            // lower. The else branch mirrors this for Minimum.
            if (this.Maximum - this.Value < 1 && moveDelta > 0)
            {
                this.disableValueCoersion = true;
                this.Maximum = Math.Min(this.Maximum + moveDelta, this.UpperLimit);
                this.disableValueCoersion = false;
            }
            else if (this.Value - this.Minimum < 1 && moveDelta < 0)
            {
                this.disableValueCoersion = true;
                this.Minimum = Math.Max(this.Minimum + moveDelta, this.LowerLimit);
                this.disableValueCoersion = false;
            }

            this.SetSuggestedMaxOffset();
            this.SetSuggestedMinOffset();

            this.disableMinMaxCoersion = false;
        }

        /// <summary>
        /// Runs for every Maximum or Minimum change. Outside this class's own stretching it pulls
        /// Maximum down to SuggestedMax and Minimum up to SuggestedMin. The nested assignment
        /// re-enters this callback, which then finds nothing to clamp.
        /// </summary>
        private static void OnMaxMinChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is UnboundSlider slider))
            {
                return;
            }

            if (!slider.disableMinMaxCoersion)
            {
                if (slider.Maximum > slider.SuggestedMax)
                {
                    slider.disableValueCoersion = true;
                    slider.Maximum = slider.SuggestedMax;
                    slider.disableValueCoersion = false;
                }

                if (slider.Minimum < slider.SuggestedMin)
                {
                    slider.disableValueCoersion = true;
                    slider.Minimum = slider.SuggestedMin;
                    slider.disableValueCoersion = false;
                }
            }

            // An indicator is Visible while there is still room to stretch toward its limit, and
            // Hidden once the edge has reached the limit.
            slider.LowerLimitIndicatorVisibility = slider.Minimum > slider.LowerLimit ? Visibility.Visible : Visibility.Hidden;
            slider.UpperLimitIncidatorVisibility = slider.Maximum < slider.UpperLimit ? Visibility.Visible : Visibility.Hidden;

            slider.SetSuggestedMaxOffset();
            slider.SetSuggestedMinOffset();
        }

        private static void OnSuggestedMaxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is UnboundSlider slider))
            {
                return;
            }

            if (!(e.NewValue is double))
            {
                return;
            }

            // Only shrinks Maximum; a larger SuggestedMax leaves Maximum where it is until the
            // next drag or release.
            if (slider.Maximum > slider.SuggestedMax)
            {
                slider.Maximum = slider.SuggestedMax;
            }

            slider.SetSuggestedMaxOffset();
        }

        private static void OnSuggestedMinChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is UnboundSlider slider))
            {
                return;
            }

            if (!(e.NewValue is double))
            {
                return;
            }

            if (slider.Minimum < slider.SuggestedMin)
            {
                slider.Minimum = slider.SuggestedMin;
            }

            slider.SetSuggestedMinOffset();
        }

        private void SetSuggestedMaxOffset()
        {
            // Scales the SuggestedMax position into pixels: ActualWidth 200, Minimum 0, Maximum
            // 140 and SuggestedMax 100 give 200 / 140 × 100 ≈ 142.9.
            var offset = (this.ActualWidth / (this.Maximum - this.Minimum) * (this.SuggestedMax - this.Minimum));
            this.SetValue(SuggestedMaxOffsetPropertyKey, this.GetThickness(offset));
        }

        private void SetSuggestedMinOffset()
        {
            var offset = (this.ActualWidth / (this.Maximum - this.Minimum) * (this.SuggestedMin - this.Minimum));
            this.SetValue(SuggestedMinOffsetPropertyKey, this.GetThickness(offset));
        }

        private Thickness GetThickness(double value)
        {
            // Horizontal sliders use the value as a left margin; all other orientations use it as
            // a bottom margin.
            if (this.Orientation == Orientation.Horizontal)
            {
                return new Thickness(value, 0, 0, 0);
            }

            return new Thickness(0, 0, 0, value);
        }

        private void SetValue(double value)
        {
            this.Value = value;
        }
    }
}
