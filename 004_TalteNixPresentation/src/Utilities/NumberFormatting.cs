using System;
using System.Globalization;

namespace TalteNix.Presentation.Utilities
{
    /// <summary>
    /// Number formatting for legend labels.
    /// </summary>
    public static class NumberFormatting
    {
        /// <summary>
        /// Formats <paramref name="value"/> with the standard format letter <paramref name="format"/>
        /// (F fixed, N grouped, E exponent, G general) in the current culture.
        /// With <paramref name="precisionDetermination"/> above 0 the decimals are worked out so the
        /// value shows that many significant digits (3 gives 1234.5 → "1235", 0.012345 → "0.0123");
        /// otherwise <paramref name="decimals"/> is used. Values whose magnitude reaches
        /// <paramref name="thresholdForZeroDecimals"/> (when above 0) get no decimals.
        /// </summary>
        public static string FormatNumber(this double value, char format, int decimals, int precisionDetermination, int thresholdForZeroDecimals)
        {
            var letter = char.ToUpperInvariant(format);
            var isExponent = letter == 'E';
            if (precisionDetermination > 0)
            {
                if (isExponent)
                {
                    decimals = precisionDetermination - 1;
                }
                else if (value != 0 && !double.IsNaN(value) && !double.IsInfinity(value))
                {
                    var magnitude = (int)Math.Floor(Math.Log10(Math.Abs(value)));
                    decimals = Math.Max(0, precisionDetermination - 1 - magnitude);
                }
            }

            if (!isExponent && thresholdForZeroDecimals > 0 && Math.Abs(value) >= thresholdForZeroDecimals)
            {
                decimals = 0;
            }

            return value.ToString(letter + Math.Max(0, decimals).ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
        }
    }
}
