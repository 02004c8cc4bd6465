using System;
using System.Globalization;

namespace TalteNix.Core.Math
{
    /// <summary>
    /// Rounding and precision helpers for numbers shown as text.
    /// </summary>
    public static class PrecisionUtilities
    {
        /// <summary>
        /// True when the two values differ by at most relativeTolerance of the larger magnitude.
        /// </summary>
        public static bool AlmostEqualRelative(double a, double b, double relativeTolerance)
        {
            return a == b || System.Math.Abs(a - b) <= relativeTolerance * System.Math.Max(System.Math.Abs(a), System.Math.Abs(b));
        }

        /// <summary>
        /// The value with significantDigits significant digits (the integer digits are never
        /// rounded away) and at most maxDecimals decimals, without trailing zeros.
        /// </summary>
        public static string RoundDoubleToString(double value, int significantDigits, int maxDecimals)
        {
            int decimals = value == 0 || double.IsNaN(value) || double.IsInfinity(value)
                ? 0
                : System.Math.Clamp(significantDigits - 1 - (int)System.Math.Floor(System.Math.Log10(System.Math.Abs(value))), 0, maxDecimals);
            return value.ToString("0." + new string('#', decimals), CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// The fraction as percent text with between minDecimals and maxDecimals decimals, e.g.
        /// 0.12345 with 0 and 2 gives "12.35 %".
        /// </summary>
        public static string RoundDoubleToPercentage(double value, int minDecimals, int maxDecimals)
        {
            string format = "0." + new string('0', minDecimals) + new string('#', maxDecimals - minDecimals);
            return (value * 100).ToString(format, CultureInfo.CurrentUICulture) + " %";
        }

        /// <summary>
        /// The number of decimals in the shortest text that reads back as the value, e.g. 12.5
        /// gives 1 and 1E-05 gives 5.
        /// </summary>
        public static int NumberDecimalPlaces(double value)
        {
            string text = System.Math.Abs(value).ToString("R", CultureInfo.InvariantCulture);
            int exponentAt = text.IndexOf('E');
            string mantissa = exponentAt < 0 ? text : text.Substring(0, exponentAt);
            int exponent = exponentAt < 0 ? 0 : int.Parse(text.Substring(exponentAt + 1), CultureInfo.InvariantCulture);
            int point = mantissa.IndexOf('.');
            return System.Math.Max(0, (point < 0 ? 0 : mantissa.Length - point - 1) - exponent);
        }

        /// <summary>
        /// The fewest decimals (at most 15) that keep the rounded value within the relative
        /// tolerance of the value.
        /// </summary>
        public static int RequiredPrecision(double value, double relativeTolerance)
        {
            int decimals = 0;
            while (decimals < 15 && !AlmostEqualRelative(System.Math.Round(value, decimals), value, relativeTolerance))
            {
                decimals++;
            }
            return decimals;
        }
    }
}
