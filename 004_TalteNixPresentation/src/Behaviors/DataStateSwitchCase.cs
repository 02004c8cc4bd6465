using System.Windows;
using TalteNix.Core.Annotations;
using Expression.Samples.Interactivity.DataHelpers;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Represents a switch value.
    /// </summary>
    public class DataStateSwitchCase : System.ComponentModel.INotifyPropertyChanged
    {
        private object value;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                // object.Equals copes with null on either side; assigning an equal value raises no
                // PropertyChanged, so bindings are not refreshed for a no-op.
                if (object.Equals(value, this.value))
                {
                    return;
                }

                this.value = value;
                OnPropertyChanged();
            }
        }

        private string state;

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public string State
        {
            get
            {
                return state;
            }
            set
            {
                // String equality compares content, so assigning the same text again raises no
                // notification.
                if (value == state)
                {
                    return;
                }

                state = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Determines whether the specified target value is valid.
        /// </summary>
        /// <param name="targetValue">The target value.</param>
        /// <returns><c>true</c> if the specified target value is valid; otherwise, <c>false</c>.</returns>
        public bool IsValid(object targetValue)
        {
            // With a null on either side there is nothing to convert, so the case matches only
            // when both are null.
            if (targetValue == null || Value == null)
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                return object.Equals(targetValue, Value);
            }

            ConverterHelper.ConvertToType(Value, targetValue.GetType());
            // The comparison uses Value converted to the target's runtime type, not Value itself,
            // so the case's declared type need not match the target's.
            return object.Equals(targetValue, ConverterHelper.ConvertToType(Value, targetValue.GetType()));
        }

        /// <inheritdoc cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The delegate is read once, so with no subscribers this does nothing.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
