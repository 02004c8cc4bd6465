using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace TalteNix.Presentation.Controls.Internal
{
    /// <summary>
    /// Used for converting a bindable array of doubles into a string value that can
    /// be presented in a text box, and for converting said string back into the array.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IMultiValueConverter" />
    public class DoubleArrayConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert the values to string type values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>An array of String values joined by a comma and space.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any failed cast yields "unbound" instead of an exception, for example a value that
            // is not a double or a parameter that is not a string. An empty values array gives an
            // empty string.
            try
            {
                // The "°" parameter picks the formatter that appends "°" to each number. Either
                // way, the numbers are joined with ", ".
                if ((string)parameter == "°")
                {
                    return string.Join(", ", values.Cast<double>().Select(v => ConvertDoubleToStringWithDegrees(v)).ToArray());
                }
                else
                {
                    return string.Join(", ", values.Cast<double>().Select(v => ConvertDoubleToString(v)).ToArray());
                }
            }
            catch
            {
                return "unbound";
            }
        }

        /// <summary>
        /// Converts values back to the target array.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; edited text is never parsed back into numbers.
            throw new NotSupportedException();
        }

        private string ConvertDoubleToString(double value)
        {
            int sigdigits = 2;
            // The decimal count is 2 minus the truncated decimal exponent, clamped to 0..20.
            // Examples: 5.5 gives n 0 and "5.50"; 123.456 gives n 2 and "123"; 0.01234 gives n -1
            // and "0.012".
            int n = (int)Math.Truncate(Math.Log10(Math.Abs(value)));
            sigdigits -= n;

            // if the result is very large bound it below 20.
            sigdigits = Math.Min(20, sigdigits);

            // if the result is very small bound it above 0.
            // remember that [n] is a negative number.
            sigdigits = Math.Max(0, sigdigits);

            string fstr = string.Format("F{0}", sigdigits);
            // Uses the current culture, so the decimal separator follows user settings while the
            // ", " list separator stays fixed.
            return value.ToString(fstr);
        }

        private string ConvertDoubleToStringWithDegrees(double value)
        {
            int sigdigits = 2;
            int n = (int)Math.Truncate(Math.Log10(Math.Abs(value)));
            sigdigits -= n;

            // if the result is very large bound it below 20.
            sigdigits = Math.Min(20, sigdigits);

            // if the result is very small bound it above 0.
            // remember that [n] is a negative number.
            sigdigits = Math.Max(0, sigdigits);

            string fstr = string.Format("F{0}", sigdigits);
            // Uses the same digit rule as ConvertDoubleToString; for example, 45.6 gives "45.6°".
            return value.ToString(fstr) + "°";
        }
    }
}
