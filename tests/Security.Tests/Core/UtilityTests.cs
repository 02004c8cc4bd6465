using System;
using System.Collections.Generic;
using System.Linq;
using TalteNix.Core.Collections;
using TalteNix.Core.Extensions;
using TalteNix.Core.Serialization;
using Xunit;

namespace Security.Tests.Core
{
    public class UtilityTests
    {
        [Fact]
        public void CircularListKeepsItsRingThroughInsertsAndRemovals()
        {
            var ring = new CircularLinkedList<string>(new[] { "a", "b", "c" });
            Assert.Same(ring.Head, ring[3]);
            Assert.Equal("c", ring.Head.Previous.Value);

            ring.InsertAfter(ring[2], "d");
            Assert.True(ring.Remove("a"));
            Assert.False(ring.Remove("x"));
            Assert.Equal(new[] { "b", "c", "d" }, ring);
            Assert.Equal("b", ring.Head.Value);
            Assert.Equal("b", ring[2].Next.Value);
            Assert.Throws<ArgumentOutOfRangeException>(() => ring.RemoveAt(-1));
            Assert.Throws<ArgumentNullException>(() => ring.InsertAfter(null, "e"));

            // Replacing the only node leaves a ring of the new node alone.
            var single = new CircularLinkedList<string>(new[] { "a" });
            var node = single.Replace(single.Head, "z");
            Assert.Same(node, single.Head);
            Assert.Same(node, node.Next);
            Assert.Same(node, node.Previous);
        }

        [Fact]
        public void ListSegmentIsAReadOnlyWindow()
        {
            var segment = new ListSegment<int>(new[] { 1, 2, 3, 4, 5 }, 1, 3);
            Assert.Equal(new[] { 2, 3, 4 }, segment);
            Assert.Equal(1, segment.IndexOf(3));
            Assert.DoesNotContain(5, segment);
            Assert.Throws<NotSupportedException>(() => segment.Add(6));
        }

        [Theory]
        [InlineData(1, 2)]
        [InlineData(4, 8)]
        [InlineData(5, 8)]
        public void NearestHigherPowerOfTwoFollowsItsExamples(int number, int expected)
        {
            Assert.Equal(expected, IntExtensions.NearestHigherPowerOfTwo(number));
        }

        [Fact]
        public void IntListAndCollectionExtensions()
        {
            Assert.True(IntExtensions.IsPowerOfTwo(64));
            Assert.False(IntExtensions.IsPowerOfTwo(0));
            Assert.True((-6).IsMultipleOf(3));
            Assert.True(5.IsBetween(9, 1));
            Assert.Equal(new[] { 1, 3, 5 }, 1.To(6, 2));

            var list = new List<int> { 1, 2, 3, 4 };
            list.Swap(0, 3);
            Assert.Equal(new[] { 2, 3 }, list.GetRange(1, 2));
            list.AddRange(7, 8);
            Assert.Equal(new[] { 4, 2, 3, 1, 7, 8 }, list);
        }

        private class ShadingNames : StringRepresentationLookupConverter<int>
        {
            public ShadingNames() : base(new[] { new KeyValuePair<int, string>(0, "Flat"), new KeyValuePair<int, string>(1, "Smooth") }, 1) { }
        }

        [Fact]
        public void LookupConverterMapsBothWaysWithADefault()
        {
            var names = new ShadingNames();
            Assert.Equal(0, names.ConvertFromString("Flat"));
            Assert.Equal(1, names.ConvertFromString("flat"));
            Assert.Equal("Flat", names.ConvertToString(0));
            Assert.Equal("Smooth", names.ConvertToString(9));
        }
    }
}
