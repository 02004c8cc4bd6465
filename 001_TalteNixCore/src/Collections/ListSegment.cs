/*
 * Exposes a contiguous window of an existing IList<T> as a list of its own, mapping each segment
 * index i to source index i + offset. Nothing is copied: reads, searches, enumeration and CopyTo
 * go to the source list at call time, and the indexer setter writes through to it. Methods that
 * would change the length throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TalteNix.Core.Collections
{
    public class ListSegment<T> : IList<T>
    {
        /// <summary>
        /// IndexOf, and so Contains, uses this default comparer, which follows T's own Equals.
        /// </summary>
        private static readonly EqualityComparer<T> ItemComparer = EqualityComparer<T>.Default;

        private readonly IList<T> sourceList;

        private readonly int offset;

        private readonly int count;

        /// <summary>
        /// The segment runs to the end of the source; for example, a 10-item list with offset 3
        /// gives count 7, and segment indices 0..6 map to source indices 3..9.
        /// </summary>
        public ListSegment(IList<T> sourceList, int offset) : this(sourceList, offset, sourceList.Count - offset) { }

        public ListSegment(IList<T> sourceList, int offset, int count)
        {
            this.sourceList = sourceList;
            this.offset = offset;
            this.count = count;

            // Only offset is checked. An offset equal to the source Count is accepted and, through
            // the two-argument constructor, gives an empty segment.
            if (this.offset < 0 || this.offset > this.sourceList.Count) { throw new IndexOutOfRangeException("Index out of range"); }
        }

        public int Count => this.count;

        public bool IsReadOnly => true;

        public T this[int index]
        {
            get
            {
                // Bounds are checked against the segment's count, not the source list's.
                if (index < 0 || index >= this.count) { throw new IndexOutOfRangeException("Index out of range"); }

                return this.sourceList[index + this.offset];
            }
            set
            {
                if (index < 0 || index >= this.count) { throw new IndexOutOfRangeException("Index out of range"); }

                this.sourceList[index + this.offset] = value;
            }
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < this.count; i++)
            {
                // The result is the position within the segment, not within the source list.
                if (ItemComparer.Equals(item, this.sourceList[i + this.offset])) { return i; }
            }

            return -1;
        }

        public void Insert(int index, T item) { throw new NotSupportedException("Elements of this IList cannot be modified"); }

        public void RemoveAt(int index) { throw new NotSupportedException("Elements of this IList cannot be modified"); }

        public void Add(T item) { throw new NotSupportedException("Elements of this IList cannot be modified"); }

        public void Clear() { throw new NotSupportedException("Elements of this IList cannot be modified"); }

        public bool Contains(T item) { return this.IndexOf(item) != -1; }

        public void CopyTo(T[] array, int arrayIndex)
        {
            if (array == null) { throw new ArgumentNullException("array"); }
            // The caller's array needs room for count items starting at arrayIndex.
            for (int i = 0; i < this.count; i++) { array[i + arrayIndex] = this.sourceList[i + this.offset]; }
        }

        public bool Remove(T item) { throw new NotSupportedException("Elements of this IList cannot be modified"); }

        /// <summary>
        /// The source is read again at each step, so changes made through the source during
        /// enumeration are seen.
        /// </summary>
        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < this.count; i++) { yield return this.sourceList[i + this.offset]; } }

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
