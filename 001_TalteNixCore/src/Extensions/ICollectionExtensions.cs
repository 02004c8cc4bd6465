using System;
using System.Collections.Generic;

namespace TalteNix.Core.Extensions
{
    /// <summary>
    ///     Extension methods for the System.Collections.Generic.ICollection interface.
    /// </summary>
    public static class ICollectionExtensions
    {
        /// <summary>Adds the elements of the specified collection to the end of the <see cref="System.Collections.Generic.ICollection{T}" />.</summary>
        /// <param name="collection">The collection.</param>
        /// <param name="items">The items.</param>
        /// <exception cref="System.ArgumentNullException">collection</exception>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // Only the target collection is validated; a null item sequence is treated as nothing
            // to add rather than as an error.
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            if (items == null)
            {
                // Returning here leaves the collection untouched, so callers can pass an optional
                // sequence without checking it first.
                return;
            }
            // Items are added one at a time through Add, so any rule the collection enforces on
            // Add (such as rejecting duplicates) applies to each item.
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
        /// <summary>Adds the elements of the specified collection to the end of the <see cref="System.Collections.Generic.ICollection{T}" />.</summary>
        /// <param name="collection">The collection.</param>
        /// <param name="items">The items.</param>
        /// <exception cref="System.ArgumentNullException">collection</exception>
        public static void AddRange<T>(this ICollection<T> collection, params T[] items)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            // A params call with an explicit null array lands here and adds nothing; calling with
            // no arguments gives an empty array and also adds nothing.
            if (items == null)
            {
                return;
            }
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
