/*
 * Binds an enum to a set of radio-style booleans: each option is true when the value's text equals
 * its parameter, and becomes the value when checked.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace TalteNix.Wpf.Light.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // string.Equals(object) needs a string parameter, so with value Color.Red the
            // parameter "Red" gives true, but an enum-typed parameter gives false.
            return (value.ToString() ?? throw new InvalidOperationException("The value has no string representation.")).Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.Equals(true))
            {
                // Unchecking leaves the source unchanged, so the newly checked option alone sets
                // the value.
                return Binding.DoNothing;
            }

            return parameter;
        }
    }
}
