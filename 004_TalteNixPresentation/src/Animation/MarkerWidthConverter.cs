/*
 * Turns a duration and a zoom scale into a width on the same 50-units-per-time-unit scale that
 * MarkerPositionConverter uses for left margins.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// Used to determine size of markers
    /// </summary>
    public class MarkerWidthConverter : TalteNix.Presentation.Utilities.SelfServicingMarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null array, a count other than two, or any non-double input yields UnsetValue
            // instead of a width.
            if (values == null || values.Count() != 2 || values.Any(x => !(x is double)))
                return DependencyProperty.UnsetValue;

            var duration = (double)values[0];
            var scale = (double)values[1];

            // Example: duration 3 and scale 0.5 give a width of 50 × 3 × 0.5 = 75.
            return 50 * duration * scale;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
