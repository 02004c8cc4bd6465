/*
 * Negates a bool in both directions, so the bound target shows and writes back the opposite flag.
 */
using System;
using System.Windows.Data;

namespace TalteNix.Wpf.Light.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BooleanInversionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value throws on the cast instead of passing through.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
