using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Text.Formatting;

namespace Ranges
{
	internal sealed class IntRange
	{
		private readonly int first;

		private readonly int second;

		private readonly int third;

		private readonly int[] items;

		private readonly int last;

		/// <summary>
		/// A last of -1 is the default when the caller gives none.
		/// </summary>
		public IntRange(int first, int second, int third, IEnumerable<int> items, int last = -1)
		{
			this.first = first;
			this.second = second;
			this.third = third;
			// Copies the sequence once, so later changes to the source do not reach this range. A
			// null sequence throws here.
			this.items = items.ToArray();
			this.last = last;
		}

		public int GetFirst()
		{
			return first;
		}

		public int GetSecond()
		{
			return second;
		}

		public int GetThird()
		{
			return third;
		}

		/// <summary>
		/// Returns the internal array itself, so a caller writing to it changes this range.
		/// </summary>
		public int[] GetItems()
		{
			return items;
		}

		public int GetLast()
		{
			return last;
		}
	}
}
