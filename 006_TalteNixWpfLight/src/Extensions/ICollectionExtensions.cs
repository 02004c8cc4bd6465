/*
 * Adds the items of a sequence or argument list to a collection one at a time. A null collection
 * throws, and null items adds nothing.
 */
using System;
 using System.Collections.Generic;
 
 namespace TalteNix.Wpf.Light.Extensions
 {
     public static class ICollectionExtensions
     {
         public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
         {
             if (collection == null)
             {
                 throw new ArgumentNullException(nameof(collection));
             }

             // A null sequence counts as nothing to add rather than an error.
             if (items == null)
             {
                 return;
             }
             
             // Items are added one by one, so if an Add throws partway, the earlier items stay in
             // the collection.
             foreach (var item in items)
             {
                 collection.Add(item);
             }
         }
         
         /// <summary>
         /// The params form allows calls such as list.AddRange(a, b) without building a sequence
         /// first.
         /// </summary>
         public static void AddRange<T>(this ICollection<T> collection, params T[] items)
         {
             if (collection == null)
             {
                 throw new ArgumentNullException(nameof(collection));
             }

             if (items == null)
             {
                 return;
             }
             
             foreach (var item in items)
             {
                 collection.Add(item);
             }
         }
     }
 }
