using System;
using System.Collections;
using System.Collections.Generic;

namespace Internal.CollectionHelpers;

/// <summary>
/// Small collection helpers that avoid LINQ chains.
/// </summary>
[System.ComponentModel.Description("~A17C0D2E/CB0C76A189247F32")]
internal static class CollectionUtilities
{
        /// <summary>
        /// Materialises 0..<paramref name="count"/> - 1 as a fresh Int32 array. Returns an empty array for zero and throws for negative counts.
        /// </summary>
        internal static int[] CreateIndexArray(int count)
    {
        // Negative counts are rejected before allocation so the array constructor does not throw
        // its own exception.
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30169));
        }
        
        int[] indices = new int[count];
        int index = 0;
        // The unsigned comparison against the array length matches the array bound exactly.
        for (; (uint)index < (uint)indices.Length; index = index + 1)
        {
            indices[index] = index;
        }
        
        return indices;
    }
    
    /// <summary>
    /// Materialises an object[] from an arbitrary non-generic enumerable.
    /// </summary>
    internal static object?[] ToObjectArray(IEnumerable? source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(Text.Formatting.IntFormatter.Format(30210));
        }
        
        // The list grows as items arrive because a non-generic enumerable gives no count up front;
        // null items are kept.
        var items = new List<object?>();
        IEnumerator enumerator = source.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                items.Add(enumerator.Current);
            }
        }
        finally
        {
            // The non-generic enumerator interface does not extend IDisposable, so disposal is
            // checked at run time and runs even when enumeration throws.
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        
        return items.ToArray();
    }
}
