/*
 * Maps a boolean-like input to one of two configurable objects, and maps back to true only for the
 * object chosen for true.
 */
using System.Globalization;

namespace TalteNix.Wpf.Light.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BooleanConverter : System.Windows.DependencyObject, System.Windows.Data.IValueConverter
    {
        public BooleanConverter()
        {
        }

        /// <summary>
        /// Derived converters fix the pair here, so they can be used in XAML without setting
        /// ValueOnTrue and ValueOnFalse.
        /// </summary>
        protected BooleanConverter(object trueValue, object falseValue)
        {
            ValueOnTrue = trueValue;
            ValueOnFalse = falseValue;
        }

        public static readonly System.Windows.DependencyProperty ValueOnTrueProperty = System.Windows.DependencyProperty.Register(
            "ValueOnTrue", typeof(object), typeof(BooleanConverter));

        public static readonly System.Windows.DependencyProperty ValueOnFalseProperty = System.Windows.DependencyProperty.Register(
            "ValueOnFalse", typeof(object), typeof(BooleanConverter));

        public object ValueOnTrue
        {
            get => GetValue(ValueOnTrueProperty);
            set => SetValue(ValueOnTrueProperty, value);
        }

        public object ValueOnFalse
        {
            get => GetValue(ValueOnFalseProperty);
            set => SetValue(ValueOnFalseProperty, value);
        }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Input that does not parse, such as null or "yes", falls through to ValueOnFalse.
            object answer = ValueOnFalse;
            // Parsing the ToString text accepts a bool as well as the strings "True" or "false" in
            // any letter case.
            if (bool.TryParse(value?.ToString(), out bool answerBool))
            {
                answer = answerBool ? ValueOnTrue : ValueOnFalse;
            }

            return answer;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, ValueOnFalse included, gives false.
            if (Equals(value, ValueOnTrue))
            {
                return true;
            }
            return false;
        }
    }
}
