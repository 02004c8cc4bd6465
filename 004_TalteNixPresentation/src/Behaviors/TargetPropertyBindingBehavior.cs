using System.Windows;
using System.Windows.Data;
using System.Windows.Interactivity;
using TalteNix.Presentation.Extensions;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Mirrors a value to another property.
    /// </summary>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public abstract class TargetPropertyBindingBehavior<TValue> : Behavior<UIElement>
    {
        /// <summary>
        /// Used to define the value of the <see cref="TargetPropertyName"/> property.
        /// </summary>
        public static DependencyProperty TargetPropertyNameProperty = DependencyProperty.Register("TargetPropertyName", typeof(string), typeof(TargetPropertyBindingBehavior<TValue>), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Used to define the value of the <see cref="Value" /> property.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(TValue), typeof(TargetPropertyBindingBehavior<TValue>), new PropertyMetadata(default(TValue), ValueChangedCallback));

        /// <summary>
        /// Updates the <see cref="Value"/> property.
        /// </summary>
        protected abstract void UpdateValue();

        /// <summary>
        /// Gets or sets the name of the target property to bind.
        /// </summary>
        /// <value>The name of the target property to bind.</value>
        public string TargetPropertyName
        {
            get
            {
                return (string)GetValue(TargetPropertyNameProperty);
            }
            set
            {
                SetValue(TargetPropertyNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the bound value.
        /// </summary>
        /// <value>The value.</value>
        public TValue Value
        {
            get
            {
                return (TValue)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Called when [value updating].
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnValueUpdating(TValue newValue)
        {
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            // Value is computed before the binding exists, so the target property starts from the
            // computed value.
            UpdateValue();

            // With the default empty name, Value is not mirrored to any property.
            if (!string.IsNullOrEmpty(TargetPropertyName))
            {
                var target = AssociatedObject.GetDependencyPropertyByName(TargetPropertyName);
                if (target != null)
                {
                    // TwoWay lets edits to the target property flow back into Value and from there
                    // to OnValueUpdating.
                    var bindValue = new Binding("Value")
                    {
                        Source = this,
                        Mode = BindingMode.TwoWay,
                    };
                    BindingOperations.SetBinding(AssociatedObject, target, bindValue);
                }
            }
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            // The name is resolved again here, and the binding is cleared before base.OnDetaching.
            if (!string.IsNullOrEmpty(TargetPropertyName))
            {
                var target = AssociatedObject.GetDependencyPropertyByName(TargetPropertyName);
                if (target != null)
                {
                    BindingOperations.ClearBinding(AssociatedObject, target);
                }
            }
            base.OnDetaching();
        }

        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as TargetPropertyBindingBehavior<TValue>;
            behavior?.OnValueChanged(e);
        }

        private void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            TValue newValue = (TValue)e.NewValue;
            // This runs on every change of Value, whether it was computed by UpdateValue or
            // written through the target binding.
            this.OnValueUpdating(newValue);
        }
    }
}
