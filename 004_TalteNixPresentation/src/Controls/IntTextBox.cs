/*
 * Wraps a templated inner `Internal.IntTextBox` part and exposes its value as a `double`
 * dependency property named `Value`. When the template is applied, the part's own `ValueProperty`
 * is bound two-way to this control's `Value`. Each change to `Value` is coerced by an overridable
 * method and reported through the `ValueChanged` event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TalteNix.Presentation.Controls
{
    [TemplatePart(Name = "PART_IntTextBox", Type = typeof(Internal.IntTextBox))]
    public class IntTextBox : Control
    {
        public static readonly DependencyProperty ValueProperty;

        static IntTextBox()
        {
            // The default is 0 as a `double`. Both the change and coerce callbacks forward to
            // instance methods, so derived controls override those instead.
            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(IntTextBox),
                new FrameworkPropertyMetadata((double)0, OnValueChanged, CoerceValue));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IntTextBox), new FrameworkPropertyMetadata(typeof(IntTextBox)));
        }
        public event PropertyChangedCallback ValueChanged;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Forwards to the overridable instance `CoerceValue`, which dependency-property metadata
        /// cannot call directly.
        /// </summary>
        public static object CoerceValue(DependencyObject d, object baseValue)
        {
            return ((IntTextBox)d).CoerceValue(baseValue);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no part with this name, or it has another type, `container` is
            // null and no binding is set.
            var container = GetTemplateChild("PART_IntTextBox") as Internal.IntTextBox;
            var binding = new Binding("Value")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // The `PropertyChanged` trigger pushes every edit in the part back to `Value` at once,
            // rather than on focus loss.
            container?.SetBinding(Internal.IntTextBox.ValueProperty, binding);
        }

        protected virtual object CoerceValue(object baseValue)
        {
            // The base version returns the value unchanged; override it to restrict the range.
            return (double)baseValue;
        }

        protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IntTextBox)d).OnValueChanged(e);
        }
    }
}
