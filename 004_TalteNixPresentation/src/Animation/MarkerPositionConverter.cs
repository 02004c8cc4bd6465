/*
 * Turns a marker's time and a zoom scale into a left margin that places the marker along the
 * timeline, where each time unit spans 50 units multiplied by the scale.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// Used to determine position of markers
    /// </summary>
    public class MarkerPositionConverter : TalteNix.Presentation.Utilities.SelfServicingMarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly two boxed doubles are required; anything else returns UnsetValue, so the
            // binding falls back to its fallback or default value.
            if (values == null || values.Count() != 2 || values.Any(x => !(x is double)))
                return DependencyProperty.UnsetValue;

            var time = (double)values[0];
            var scale = (double)values[1];

            if (time == 0)
                return new Thickness(0);

            // Example: time 2 and scale 1.5 give a left margin of 2 × 50 × 1.5 = 150.
            return new Thickness(time * 50 * scale, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
