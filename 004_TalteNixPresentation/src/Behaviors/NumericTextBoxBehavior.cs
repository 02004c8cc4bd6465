using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Provides behaviors for a numeric text box field.
    /// </summary>
    public class NumericTextBoxBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// The value property.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(NumericTextBoxBehavior), new FrameworkPropertyMetadata((double)0, OnValueChanged, CoerceValue));

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericTextBoxBehavior"/> class.
        /// </summary>
        public NumericTextBoxBehavior()
        {
            // These defaults apply unless XAML sets the properties after construction.
            ScaleDecimalPoints = true;
            NumberDecimalPoints = 3;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the editor should try to determine if the number has shifted scales and shift the decimal points accordingly.
        /// </summary>
        /// <value><c>true</c> if the editor should shift the decimal point based on the scale; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// If this value is <c>true</c> then the value uses the <see cref="NumberDecimalPoints"/> as an absolute number of decimal places. e.g. 0.02d with 3 decimal places will be 0.020
        /// If set to <c>false</c> then the calulcation behaves differently, reducing the decimal places to a relative value based on scale. 
        /// If the number decimal point is 3, then anything less than 1 will show 3 decimal places, e.g. 0.02 will show with 0.020. 
        /// Anything above 1 and less than 10 will show 2 decimal places. E.g. 1.258 will show as 1.26.
        /// Anything above will be assumed to scale back. e.g. 11.258 will round to 11.2.
        /// </remarks>
        public bool ScaleDecimalPoints { get; set; }

        /// <summary>
        /// Coerces the value of the <see cref="ValueProperty"/>.
        /// </summary>
        /// <param name="d">The behavior whose value is coerced.</param>
        /// <param name="baseValue">The base value.</param>
        /// <returns>The coerced value.</returns>
        public static object CoerceValue(DependencyObject d, object baseValue)
        {
            return ((NumericTextBoxBehavior)d).CoerceValue(baseValue);
        }

        /// <summary>
        /// Gets or sets the number decimal points. 
        /// </summary>
        /// <value>The number decimal points.</value>
        public int NumberDecimalPoints { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Occurs when [value changed].
        /// </summary>
        public event PropertyChangedCallback ValueChanged;

        private bool isFormatting;

        internal void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Parsing uses the current culture; text that does not parse, such as an empty box or
            // a lone "-", leaves Value unchanged so typing can continue.
            if (!isFormatting && double.TryParse(AssociatedObject.Text, out var value))
            {
                this.Value = value;
            }
        }
        /// <summary>
        /// Enumeration that represents if the text box takes in a Double value or an Integer value.
        /// </summary>
        public enum EditorType
        {
            /// <summary>
            /// The text box takes in an Integer value.
            /// </summary>
            Integer,

            /// <summary>
            /// The text box takes in a Double value.
            /// </summary>
            Double,
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.TextChanged += AssociatedObject_TextChanged;
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
            base.OnDetaching();
        }

        /// <summary>
        /// Coerces the value.
        /// </summary>
        /// <param name="baseValue">The base value.</param>
        /// <returns>The coerced value.</returns>
        protected virtual object CoerceValue(object baseValue)
        {
            // The base class only unboxes; override to clamp or round the value.
            return (double)baseValue;
        }

        /// <summary>
        /// Called when [value changed].
        /// </summary>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            // The text is rewritten only when it does not already hold the value, so typing is not
            // disturbed; the formatted text is not parsed back, so Value keeps its precision.
            if (AssociatedObject != null && (!double.TryParse(AssociatedObject.Text, out var current) || current != Value))
            {
                isFormatting = true;
                AssociatedObject.Text = GetFormattedValue();
                isFormatting = false;
            }
            // Listeners are notified only when at least one handler is attached to ValueChanged.
            if (ValueChanged != null && e.NewValue != e.OldValue)
            {
                OnPropertyChanged(new DependencyPropertyChangedEventArgs(ValueProperty, e.OldValue, e.NewValue));
                ValueChanged(this, e);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericTextBoxBehavior)d).OnValueChanged(e);
        }

        /// <summary>
        /// Builds the display text for Value, with decimal places shrinking as the integer part
        /// grows when ScaleDecimalPoints is set.
        /// </summary>
        private string GetFormattedValue()
        {
            int decimalPlaces = this.NumberDecimalPoints;
            if (ScaleDecimalPoints)
            {
                // The scale is the number of integer digits minus one. With 3 places, 1.258 has
                // scale 0 and shows 3 places; 11.258 has scale 1 and shows "11.26"; 1234.5 has
                // scale 3 and shows "1,235".
                int numberScale = (int)Math.Truncate(Math.Log10(Math.Abs(Value)));
                decimalPlaces -= numberScale;
            }

            // The number of places is clamped to 0 to 20, so large values show no decimals and
            // very small values show at most 20.
            decimalPlaces = Math.Min(20, decimalPlaces);
            decimalPlaces = Math.Max(0, decimalPlaces);
            // The "N" format adds group separators and uses the current culture.
            return Value.ToString($"N{decimalPlaces}");
        }
    }
}
