using System;
using System.Collections.Generic;
using System.Linq;

namespace TalteNix.Core.Extensions
{
    /// <summary>
    /// Extension methods for int numbers
    /// </summary>
    public static class IntExtensions
    {
        /// <summary>
        /// Checks if the number is a power of two.
        /// </summary>
        /// <param name="number">The number under investigation</param>
        /// <returns>True if the number is a power of two otherwise false</returns>
        public static bool IsPowerOfTwo(int number)
        {
            // Clearing the lowest set bit leaves zero only when exactly one bit was set, e.g. 8 &
            // 7 == 0 but 6 & 5 == 4; zero is excluded explicitly.
            return (number != 0) && ((number & (number - 1)) == 0);
        }

        /// <summary>
        /// Gets the nearest higher power of two.
        /// </summary>
        /// <param name="number">The number under investigation</param>
        /// <returns>The nearest higher power of two</returns>
        public static int NearestHigherPowerOfTwo(int number)
        {
            // Stays 0 if the loop finishes without a match.
            int result = 0;
            for (int i = 1; i <= Int32.MaxValue; i++)
            {
                // The exponent starts at 1, so the smallest result is 2; for example 1 gives 2 and
                // 5 gives 8.
                int powerValue = Convert.ToInt32(System.Math.Pow(2, i));
                // An input that is already a power of two is skipped at its own exponent and moves
                // on to the next one, e.g. 4 gives 8 instead of 4.
                if (number <= powerValue && number != powerValue)
                {
                    result = powerValue;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether a number is a multiple of another.
        /// </summary>
        /// <param name="number">The number to modulo.</param>
        /// <param name="divisor">The number to modulo by.</param>
        /// <returns>true if the number is divisible by the other with no remainder</returns>
        public static bool IsMultipleOf(this int number, int divisor)
        {
            // A zero divisor throws DivideByZeroException; a negative number can still count as a
            // multiple, e.g. -6 of 3.
            return ((number % divisor) == 0);

        }
        /// <summary>
        /// Determines whether a value lies between two others.
        /// </summary>
        /// <param name="input">The input value.</param>
        /// <param name="low">The low bound of the range.</param>
        /// <param name="high">The high bound of the range.</param>
        public static bool IsBetween(this int input, int low, int high)
        {
            // Swapping the bounds lets them be given in either order; both ends are inclusive.
            if (high < low)
            {
                int temp = high;
                high = low;
                low = temp;
            }

            return input >= low && input <= high;
        }

        /// <summary>
        /// Get the sequence of numbers starting from the current one and ending at the specified number, iterated by 1
        /// </summary>
        /// <param name="number">Number</param>
        /// <param name="end">Ending number</param>
        /// <returns>Sequence of numbers</returns>
        public static IEnumerable<int> To(this int number, int end)
        {
            return To(number, end, 1);
        }
        /// <summary>
        /// Get the sequence of numbers starting from the current one and ending at the specified number, iterated by steps of the specified number
        /// </summary>
        /// <param name="number">Number</param>
        /// <param name="end">Ending number</param>
        /// <param name="stepSize">The step size.</param>
        /// <returns>Sequence of numbers</returns>
        public static IEnumerable<int> To(this int number, int end, int stepSize)
        {
            // The end value is included only when the steps land on it exactly, e.g. 1.To(6, 2)
            // yields 1, 3, 5; a start above the end yields nothing.
            for (int current = number; current <= end; current += stepSize)
                yield return current;
        }
    }
}
