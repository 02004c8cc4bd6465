using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TalteNix.Presentation.Controls
{
    // https://support.microsoft.com/en-us/office/how-do-you-get-the-bar-in-excel-to-scroll-in-0-1-increments-i-know-u-can-do-it-s-7ea632fb-242d-43b2-98f9-1edfbd8b5f0b

    public static class SliderHelpers
    {
        #region MouseWheelPercentageAdjustment dependency property
        /// <summary>
        /// Indicates the relative adjustment ratio used values adjusted by the mouse wheel.
        /// </summary>
        public static readonly DependencyProperty MouseWheelPercentageAdjustmentProperty =
            DependencyProperty.RegisterAttached("MouseWheelPercentageAdjustment", typeof(double), typeof(Slider),
                new PropertyMetadata(0.0, PercentageAdjustmentChanged));


        /// <summary>
        /// Handles the MouseWheelPercentageAdjustment property changed event.
        /// </summary>
        private static void PercentageAdjustmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Be sure we do not double register.

            Mouse.RemoveMouseWheelHandler(d, OnMouseWheel);
            // Removing first keeps the handler attached exactly once when the property changes
            // more than once. It stays attached even when the value is set back to 0, in which
            // case each turn adds nothing but still queues an update and consumes the event.
            Mouse.AddMouseWheelHandler(d, OnMouseWheel);
        }
        #endregion

        #region MouseWheelAccumulatedChanges dependency property
        /// <summary>
        /// Holds mouse wheel value changes that have not yet been applied to the slider.
        /// </summary>
        public static readonly DependencyProperty MouseWheelAccumulatedChangesProperty =
            DependencyProperty.RegisterAttached("MouseWheelAccumulatedChanges", typeof(double), typeof(Slider),
                new PropertyMetadata(0.0));
        #endregion

        #region MouseWheelDispatched dependency property
        /// <summary>
        /// Indicates whether an update has been dispatched to accumulate multiple slider value changes before
        /// updating the slider.
        /// </summary>
        public static readonly DependencyProperty MouseWheelDispatchedProperty =
            DependencyProperty.Register("MouseWheelDispatched", typeof(bool), typeof(Slider), new PropertyMetadata(false));
        #endregion

        #region Event handlers
        /// <summary>
        /// Handles the mouse wheel event.
        /// </summary>
        private static void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Slider slider = sender as Slider;
            // The property may be attached to any element; only sliders react, others are ignored.
            if (slider is null) return;

            // Only the sign of Delta is used, so a notch counts once whatever its size.
            double adjustment = e.Delta < 0 ? -1 : 1; // Direction
            // With the default of 0 the change per notch is zero.
            adjustment *= GetMouseWheelPercentageAdjustment(slider); // Adjustment
            double valueDiff = slider.Maximum - slider.Minimum;
            // An empty or inverted range has nothing to move, so the event is left unhandled and
            // passes on.
            if (valueDiff > 0)
            {
                // Accumulate changes if available from an earlier wheel event.
                double changes = GetMouseWheelAccumulatedChanges(slider);
                // The step is a share of the whole range, not of the current value. Example:
                // Minimum 0, Maximum 200, adjustment 0.05 gives 10 per notch; three quick notches
                // up give 30.
                changes += valueDiff * adjustment;
                SetMouseWheelAccumulatedChanges(slider, changes);

                // Avoid multiple slider changes to intermediate positions by queueing the slider update at the
                // lowest priority to come.
                if (!GetMouseWheelDispatched(slider))
                {
                    SetMouseWheelDispatched(slider, true);
                    // ApplicationIdle runs after pending input, so further wheel events arrive
                    // first and add to the same sum; the flag above keeps this to one queued
                    // update per slider.
                    slider.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => UpdateSlider(slider)));
                }

                // Marking the event handled keeps an enclosing scroll container from also
                // scrolling on the same wheel turn.
                e.Handled = true;
            }
        }


        /// <summary>
        /// Updates the slider position based on previously accumulated changes.
        /// </summary>
        private static void UpdateSlider(Slider slider)
        {
            // The sum can overshoot either limit after several quick turns, so it is clamped to
            // [Minimum, Maximum] before being assigned; the overshoot is dropped, not carried
            // over.
            double value = Math.Min(slider.Maximum, Math.Max(slider.Minimum, slider.Value + GetMouseWheelAccumulatedChanges(slider)));
            slider.Value = value;
            // Reset only after the value is applied, so the next wheel event starts a fresh sum
            // and queues a new update.
            SetMouseWheelAccumulatedChanges(slider, 0);
            SetMouseWheelDispatched(slider, false);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Sets the ratio of adjustment to a slider value when scrolling with the mouse wheel. 
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value"></param>
        public static void SetMouseWheelPercentageAdjustment(UIElement element, double value)
        {
            // Setting a value equal to the current one raises no change callback, so the default 0
            // never attaches the handler by itself.
            element.SetValue(MouseWheelPercentageAdjustmentProperty, value);
        }


        /// <summary>
        /// Gets ratio of adjustment to a slider value when scrolling with the mouse wheel. 
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static double GetMouseWheelPercentageAdjustment(UIElement element)
        {
            return (double)element.GetValue(MouseWheelPercentageAdjustmentProperty);
        }


        /// <summary>
        /// Sets previously unused mouse wheel scroll accumulations on a slider.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value"></param>
        public static void SetMouseWheelAccumulatedChanges(UIElement element, double value)
        {
            element.SetValue(MouseWheelAccumulatedChangesProperty, value);
        }


        /// <summary>
        /// Gets previously unused mouse wheel scroll accumulations on a slider.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static double GetMouseWheelAccumulatedChanges(UIElement element)
        {
            return (double)element.GetValue(MouseWheelAccumulatedChangesProperty);
        }


        /// <summary>
        /// Sets whether an update for a slider was dispatched.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value"></param>
        public static void SetMouseWheelDispatched(UIElement element, bool value)
        {
            element.SetValue(MouseWheelDispatchedProperty, value);
        }


        /// <summary>
        /// Gets whether an update for a slider was dispatched.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool GetMouseWheelDispatched(UIElement element)
        {
            return (bool)element.GetValue(MouseWheelDispatchedProperty);
        }
        #endregion
    }
}
