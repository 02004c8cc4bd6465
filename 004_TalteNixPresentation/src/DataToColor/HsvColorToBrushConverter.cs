using System;

using System.Windows.Data;
using System.Windows.Media;

using TalteNix.Colors;

namespace TalteNix.Presentation.DataToColor
{
    public class HsvColorToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Only a ColorViewModel or an HsvColor gives a brush; null or any other type yields null,
        /// which leaves the target unpainted.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if(value is ColorViewModel hsvValue)
                {
                    return new SolidColorBrush(hsvValue.ToColor());
                }
                if (value is HsvColor hsv)
                {
                    return new SolidColorBrush(TalteNix.Colors.Convert.RGBToMedia(TalteNix.Colors.Convert.HSVToRGB(hsv)));
                }
            }
            return null;
        }

        /// <summary>
        /// One-way only: going back always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
