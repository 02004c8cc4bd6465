/*
 * A WPF Slider that keeps its own Value as the base-10 logarithm of a separate TrackValue when
 * LogMode is on, and equal to TrackValue when it is off. TrackValue, TrackMin and TrackMax are the
 * outward-facing values, and their change callbacks convert them into the slider's Value, Minimum
 * and Maximum. In the other direction, OnValueChanged writes Value back into TrackValue, as 10 to
 * the power Value or unchanged. Unless IsImmediate is set, that write-back happens only once a
 * thumb drag has completed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TalteNix.Presentation.Controls
{
    public class LogScaleSlider : Slider
    {
        /// <summary>
        /// When true, every Value change is pushed into TrackValue, including changes made while
        /// the thumb is still being dragged.
        /// </summary>
        public static readonly DependencyProperty IsImmediateProperty =
            DependencyProperty.Register(nameof(IsImmediate),
                typeof(bool),
                typeof(LogScaleSlider),
                new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Defaults to true, so the slider starts in logarithmic mode; changing it re-derives Value
        /// from the current TrackValue.
        /// </summary>
        public static DependencyProperty LogModeProperty =
            DependencyProperty.Register(nameof(LogMode),
                typeof(bool),
                typeof(LogScaleSlider),
                new FrameworkPropertyMetadata(
                    true,
                    ModeValueChanged));

        /// <summary>
        ///     Whether or not to enforce that track values remain within Min and Max bounds
        /// </summary>
        public static DependencyProperty EnforceRangeProperty =
            DependencyProperty.Register(nameof(EnforceRange),
                typeof(bool),
                typeof(LogScaleSlider),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        ///     DependencyProperty for the actual underlying track value
        /// </summary>
        public static DependencyProperty TrackValueProperty =
            DependencyProperty.Register(nameof(TrackValue),
                typeof(double),
                typeof(LogScaleSlider),
                new FrameworkPropertyMetadata(
                    0.0,
                    TrackValueChanged));

        /// <summary>
        ///     DependencyProperty for the minimum tracking value
        /// </summary>
        public static DependencyProperty TrackMinProperty =
            DependencyProperty.Register(nameof(TrackMin),
                typeof(double),
                typeof(LogScaleSlider),
                new FrameworkPropertyMetadata(
                    0.0,
                    TrackMinValueChanged));

        /// <summary>
        ///     DependencyProperty for the maximum tracking value
        /// </summary>
        public static DependencyProperty TrackMaxProperty =
            DependencyProperty.Register(nameof(TrackMax),
                typeof(double),
                typeof(LogScaleSlider),
                new FrameworkPropertyMetadata(
                    0.0,
                    TrackMaxValueChanged));

        /// <summary>
        /// Starts false, is cleared on each drag delta and is set when a drag completes;
        /// OnValueChanged checks it whenever IsImmediate is false.
        /// </summary>
        private bool dragComplete;

        public bool LogMode
        {
            get => (bool) GetValue(LogModeProperty);
            set => SetValue(LogModeProperty, value);
        }
        public double TrackValue
        {
            get => (double) GetValue(TrackValueProperty);
            set => SetValue(TrackValueProperty, value);
        }
        public double TrackMin
        {
            get => (double) GetValue(TrackMinProperty);
            set => SetValue(TrackMinProperty, value);
        }
        public double TrackMax
        {
            get => (double) GetValue(TrackMaxProperty);
            set => SetValue(TrackMaxProperty, value);
        }
        public bool EnforceRange
        {
            get => (bool) GetValue(EnforceRangeProperty);
            set => SetValue(EnforceRangeProperty, value);
        }
        public bool IsImmediate
        {
            get => (bool) GetValue(IsImmediateProperty);
            set => SetValue(IsImmediateProperty, value);
        }

        /// <summary>
        /// Turning log mode on sets Value to log10(TrackValue) only for a positive TrackValue,
        /// since log10 of zero or a negative number is not finite; for example, TrackValue 1000
        /// gives Value 3. Turning it off copies TrackValue straight into Value. Minimum and Maximum
        /// are left as they were.
        /// </summary>
        private static void ModeValueChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is LogScaleSlider slider)
            {
                if ((bool) e.NewValue)
                {
                    if (slider.TrackValue > 0)
                        slider.Value = Math.Log10(slider.TrackValue);
                }
                else
                {
                    slider.Value = slider.TrackValue;
                }
            }
        }
        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            dragComplete = false;
            base.OnThumbDragDelta(e);
        }
        /// <summary>
        /// The flag is set before OnValueChanged is replayed with identical old and new values, so
        /// the final thumb position reaches TrackValue even if no further Value change follows the
        /// drag.
        /// </summary>
        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            dragComplete = true;
            base.OnThumbDragCompleted(e);
            OnValueChanged(Value, Value);
        }
        /// <summary>
        /// When the check passes, the base call raises ValueChanged and then TrackValue is set,
        /// which runs TrackValueChanged and writes Value back. In log mode, Value 2 gives
        /// TrackValue 100, and log10(100) returns 2. When the check fails, neither the event nor
        /// TrackValue is updated.
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            if (IsImmediate || (!IsImmediate && dragComplete))
            {
                base.OnValueChanged(oldValue, newValue);

                if (LogMode)
                {
                    TrackValue = Math.Pow(10, newValue);
                }
                else
                {
                    TrackValue = newValue;
                }
            }
        }

        /// <summary>
        /// A NaN value is ignored.
        /// </summary>
        private static void TrackValueChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is LogScaleSlider slider)
            {
                var newValue = (double) e.NewValue;
                if (double.IsNaN(newValue))
                    return;

                // With EnforceRange set, Minimum and Maximum are rebuilt from TrackMin and
                // TrackMax on every TrackValue change. Otherwise only Maximum is widened to fit
                // the new value, and Minimum is left untouched.
                if (slider.LogMode)
                {
                    if (slider.EnforceRange)
                    {
                        slider.Maximum = Math.Log10(slider.TrackMax);
                        slider.Minimum = Math.Log10(slider.TrackMin);
                    }
                    else
                    {
                        // For example, with Maximum 2 and a new TrackValue of 500, log10 gives
                        // about 2.699, so Maximum grows to that value before Value is set.
                        if (newValue > 0)
                            if (slider.Maximum <= Math.Log10(newValue))
                                slider.Maximum = Math.Log10(newValue);
                    }
                    // A non-positive TrackValue leaves Value unchanged in log mode.
                    if (newValue > 0)
                        slider.Value = Math.Log10(newValue);
                }
                else
                {
                    if (slider.EnforceRange)
                    {
                        slider.Maximum = slider.TrackMax;
                        slider.Minimum = slider.TrackMin;
                    }
                    else
                    {

                        if (slider.Maximum <= newValue)
                            slider.Maximum = newValue;
                    }
                    slider.Value = newValue;
                }
            }
        }
        /// <summary>
        /// In log mode a non-positive TrackMax is ignored; TrackMax 10000 sets Maximum to 4.
        /// </summary>
        private static void TrackMaxValueChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is LogScaleSlider slider)
            {
                if (slider.LogMode)
                {
                    if ((double) e.NewValue > 0)
                        slider.Maximum = Math.Log10((double) e.NewValue);
                }
                else
                {
                    slider.Maximum = (double) e.NewValue;
                }
            }
        }
        /// <summary>
        /// This mirrors the TrackMax callback: in log mode, TrackMin 0.01 sets Minimum to -2, and a
        /// non-positive TrackMin changes nothing.
        /// </summary>
        private static void TrackMinValueChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is LogScaleSlider slider)
            {
                if (slider.LogMode)
                {
                    if ((double) e.NewValue > 0)
                        slider.Minimum = Math.Log10((double) e.NewValue);
                }
                else
                {
                    slider.Minimum = (double) e.NewValue;
                }
            }
        }
    }
}
