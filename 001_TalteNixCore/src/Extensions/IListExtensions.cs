using System.Collections.Generic;
using System.Linq;

namespace TalteNix.Core.Extensions
{
    /// <summary>
    /// Extension methods for the System.Collections.Generic.IList interface.
    /// </summary>
    public static class IListExtensions
    {
        /// <summary>Gets a range of elements from an existing collection.</summary>
        /// <param name="input">The input.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        public static IEnumerable<T> GetRange<T>(this IList<T> input, int index, int count)
        {
            // Bounds are not checked up front; an out-of-range index or count only fails at the
            // point where enumeration reaches the bad element.
            int endIndex = index + count;
            for (int i = index; i < endIndex; i++)
            {
                // The list is read lazily, so changes made to it before or during enumeration show
                // up in the yielded values.
                yield return input[i];
            }
        }
        /// <summary>
        /// Swap the content from two index values
        /// </summary>
        public static void Swap<T>(this IList<T> list, int i, int k)
        {
            // Passing the same index twice leaves the list unchanged.
            T temp = list[i];
            list[i] = list[k];
            list[k] = temp;
        }
    }
}
