/*
 * Returns TrueValue when the bound value matches any entry in ReferenceValues, and FalseValue
 * otherwise. It converts in one direction only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace TalteNix.Wpf.Light.Converters
{
    [ContentProperty("ReferenceValues")]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class EqualsAnyConverter : IValueConverter
    {
        private readonly List<object?> referenceValues;

        public List<object?> ReferenceValues
        {
            get
            {
                return referenceValues;
            }
        }

        public object? TrueValue { get; set; }

        public object? FalseValue { get; set; }

        public EqualsAnyConverter()
        {
            referenceValues = new List<object?>();
        }

        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no references the result is FalseValue, even for a null value.
            if (ReferenceValues.Count == 0)
            {
                return FalseValue;
            }

            foreach (var reference in ReferenceValues)
            {
                // A null reference matches only a null value; a null value can match only a null
                // reference, since non-null Equals(null) is false.
                if (reference == null && value != null)
                {
                    continue;
                }

                if (reference == null)
                {
                    return TrueValue;
                }

                // The reference's Equals decides the match, so types must agree: the XAML string
                // "1" does not equal the int 1, and a boxed int 1 does not equal a long 1.
                if (reference.Equals(value))
                {
                    return TrueValue;
                }
            }
            return FalseValue;
        }

        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
