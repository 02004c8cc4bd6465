namespace TalteNix.Core.Extensions
{
    /// <summary>
    /// Comparisons and limits for doubles.
    /// </summary>
    public static class DoubleUtilities
    {
        /// <summary>
        /// True when the two values are at most tolerance apart.
        /// </summary>
        public static bool IsClose(double a, double b, double tolerance)
        {
            return System.Math.Abs(a - b) <= tolerance;
        }

        /// <summary>
        /// The value limited to the range from minimum to maximum.
        /// </summary>
        public static double Clamp(this double value, double minimum, double maximum)
        {
            return value < minimum ? minimum : value > maximum ? maximum : value;
        }
    }
}
