/*
 * Compresses a sequence of exception clause lists, one list per position, into a table of distinct
 * clause arrays and a sorted set of ranges that point into that table, and looks up the list for
 * any position. FromEnumerable builds the table from the per-position lists: it merges runs of
 * equal lists and reuses equal arrays. FromParts takes a prebuilt table and ranges and checks them
 * first. GetClausesAt binary-searches the ranges. The nested enumerator calls GetClausesAt for
 * positions 0 to count-1, so a position that no range covers reads back as an empty list.
 */
using ExceptionClauses;
using App.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GiKtwGlDhsJxip16GOf5;
using Guards;
using RangeMapping;

namespace ClauseMapping;

[Description("~A17C0D2E/E7972E1A7C0930FE")]
internal sealed class ClauseMap : IEnumerable<IReadOnlyList<ExceptionClause>>, IEnumerable
{
	[Description("~A17C0D2E/A86D13F04C9725BE")]
	private sealed class Enumerator2 : IEnumerator<IReadOnlyList<ExceptionClause>>, IEnumerator, IDisposable
	{
		private readonly ClauseMap owner;

		private int position;

		public IReadOnlyList<ExceptionClause> Current
		{
			get
			{
				// Reading Current before the first MoveNext, or after MoveNext has returned false,
				// throws.
				if (position < 0 || position >= owner.count)
				{
					throw new InvalidOperationException();
				}
				return owner.GetClausesAt(position);
			}
		}

		object IEnumerator.Current => Current;

		internal Enumerator2(ClauseMap owner)
		{
			position = -1;
			this.owner = owner;
		}

		public bool MoveNext()
		{
			int num = position + 1;
			if (num >= owner.count)
			{
				// Pinning the position at count keeps later MoveNext calls returning false and
				// keeps Current throwing.
				position = owner.count;
				return false;
			}
			position = num;
			return true;
		}

		public void Reset()
		{
			position = -1;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A shared empty result for positions that no range covers.
	/// </summary>
	private static readonly ExceptionClause[] EmptyClauses;

	/// <summary>
	/// Number of positions the map spans; the ranges may cover fewer of them.
	/// </summary>
	private readonly int count;

	/// <summary>
	/// Distinct non-empty clause arrays; ranges refer to them by index.
	/// </summary>
	private readonly ExceptionClause[][] clauseSets;

	/// <summary>
	/// Ranges ordered by start and not overlapping; each covers start up to but not including start
	/// + length.
	/// </summary>
	private readonly RangeEntry[] ranges;

	private readonly bool hasFilters;

	private ClauseMap(int count, ExceptionClause[][] clauseSets, RangeEntry[] ranges)
	{
		this.count = count;
		this.clauseSets = clauseSets;
		this.ranges = ranges;
		// Becomes true on the first clause of Filter or Fault kind in any set; the outer loop then
		// stops.
		bool found = false;
		for (int i = 0; i < clauseSets.Length && !found; i++)
		{
			ExceptionClause[] array = clauseSets[i];
			for (int j = 0; j < array.Length; j++)
			{
				ClauseKind kind = array[j].GetKind();
				if (kind == ClauseKind.Filter || kind == ClauseKind.Fault)
				{
					found = true;
					break;
				}
			}
		}
		hasFilters = found;
	}

	internal ExceptionClause[][] GetClauseSets()
	{
		return clauseSets;
	}

	internal RangeEntry[] GetRanges()
	{
		return ranges;
	}

	internal bool HasRanges()
	{
		return GetRanges().Length != 0;
	}

	internal bool HasFilters()
	{
		return hasFilters;
	}

	internal static ClauseMap FromEnumerable(int count, IEnumerable<IReadOnlyList<ExceptionClause>> maps)
	{
		// Another ClauseMap is returned as is, but only when its count agrees.
		ClauseMap existing = maps as ClauseMap;
		if (existing != null)
		{
			if (existing.count != count)
			{
				throw new ArgumentException(NumberText.FormatInt(30041), NumberText.FormatInt(30187));
			}
			return existing;
		}
		if (maps == null)
		{
			// A null input yields a map of count positions, all empty.
			return new ClauseMap(count, Array.Empty<ExceptionClause[]>(), Array.Empty<RangeEntry>());
		}
		List<ExceptionClause[]> list = new List<ExceptionClause[]>();
		List<RangeEntry> list2 = new List<RangeEntry>();
		int num = 0;
		using (IEnumerator<IReadOnlyList<ExceptionClause>> enumerator = maps.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				IReadOnlyList<ExceptionClause> current = enumerator.Current;
				if (num >= count)
				{
					throw new ArgumentException(NumberText.FormatInt(30044), NumberText.FormatInt(30187));
				}
				ExceptionClause[] array2;
				if (current == null)
				{
					array2 = null;
				}
				else
				{
					array2 = current.ToArray();
				}
				if (array2 == null)
				{
					throw new ArgumentException(NumberText.FormatInt(30003), NumberText.FormatInt(30187));
				}
				ExceptionClause[] array4 = array2;
				// An empty list only advances the position and gets no range, so GetClausesAt
				// returns the empty result there.
				if (array4.Length == 0)
				{
					num++;
					continue;
				}
				if (list2.Count > 0)
				{
					RangeEntry lastRange = list2[list2.Count - 1];
					// For input [A],[A],[],[B],[A] the ranges become (0,2,set 0), (3,1,set 1),
					// (4,1,set 0). Position 1 extends the first range. Position 4 touches the B
					// range but differs from it, so it starts a new range that reuses set 0.
					if (lastRange.GetEnd() == num && ClausesEqual(list[lastRange.GetIndex()], array4))
					{
						List<RangeEntry> list3 = list2;
						int index = list2.Count - 1;
						// RangeEntry is a struct, so the list hands back a copy; the lengthened
						// copy has to be stored back at its index.
						RangeEntry extended = lastRange;
						extended.SetLength(checked(lastRange.GetLength() + 1));
						list3[index] = extended;
						num++;
						continue;
					}
				}
				// A linear search reuses an equal array stored earlier, so each distinct clause
				// list is stored once.
				int num2 = -1;
				for (int i = 0; i < list.Count; i++)
				{
					if (ClausesEqual(list[i], array4))
					{
						num2 = i;
						break;
					}
				}
				if (num2 < 0)
				{
					num2 = list.Count;
					list.Add(array4);
				}
				list2.Add(new RangeEntry(num, 1, num2));
				num++;
			}
		}
		// An empty input is accepted; any other input must supply exactly count lists.
		if (num != 0 && num != count)
		{
			throw new ArgumentException(NumberText.FormatInt(30045), NumberText.FormatInt(30187));
		}
		return new ClauseMap(count, list.ToArray(), list2.ToArray());
	}

	internal static ClauseMap FromParts(int count, ExceptionClause[][] clauseSets, RangeEntry[] ranges)
	{
		ArgumentCheck.NotNull(clauseSets, NumberText.FormatInt(30177));
		ArgumentCheck.NotNull(ranges, NumberText.FormatInt(30195));
		ExceptionClause[][] array = new ExceptionClause[clauseSets.Length][];
		for (int i = 0; i < clauseSets.Length; i++)
		{
			// Each set is copied, so later changes to the caller's arrays do not reach the map;
			// null sets and empty sets are rejected.
			array[i] = ((clauseSets[i] != null) ? clauseSets[i].ToArray() : null) ?? throw new InvalidDataException(NumberText.FormatInt(30002));
			if (array[i].Length == 0)
			{
				throw new InvalidDataException(NumberText.FormatInt(30001));
			}
		}
		int num = 0;
		bool[] array3 = new bool[array.Length];
		for (int i = 0; i < ranges.Length; i++)
		{
			RangeEntry range = ranges[i];
			// Every range must be non-empty, must start at or after the previous range's end, must
			// end within count, and must point to an existing set. The unsigned compare also
			// rejects negative indexes.
			if (range.GetLength() <= 0 || range.GetStart() < num || range.GetEnd() > count || (uint)range.GetIndex() >= (uint)array.Length)
			{
				throw new InvalidDataException(NumberText.FormatInt(30140));
			}
			array3[range.GetIndex()] = true;
			num = range.GetEnd();
		}
		// Every clause set has to be referenced by at least one range.
		for (int i = 0; i < array3.Length; i++)
		{
			if (!array3[i])
			{
				throw new InvalidDataException(NumberText.FormatInt(30040));
			}
		}
		return new ClauseMap(count, array, ranges.ToArray());
	}

	internal ExceptionClause[] GetClausesAt(int position)
	{
		if ((uint)position >= (uint)count)
		{
			throw new ArgumentOutOfRangeException(NumberText.FormatInt(30179));
		}
		int num = 0;
		int num2 = GetRanges().Length - 1;
		while (num <= num2)
		{
			// Example: with ranges (0,2) and (5,1), position 3 lies past the end of (0,2) and
			// before (5,1), so the search ends without a match and returns the empty result.
			int num3 = num + (num2 - num >> 1);
			RangeEntry range = GetRanges()[num3];
			if (position < range.GetStart())
			{
				num2 = num3 - 1;
			}
			else
			{
				if (position < range.GetEnd())
				{
					return GetClauseSets()[range.GetIndex()];
				}
				num = num3 + 1;
			}
		}
		return EmptyClauses;
	}

	public IEnumerator<IReadOnlyList<ExceptionClause>> GetEnumerator()
	{
		return new Enumerator2(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	private static bool ClausesEqual(IReadOnlyList<ExceptionClause> a, IReadOnlyList<ExceptionClause> b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		for (int i = 0; i < a.Count; i++)
		{
			if (a[i] != b[i])
			{
				return false;
			}
		}
		return true;
	}

	static ClauseMap()
	{
		EmptyClauses = Array.Empty<ExceptionClause>();
	}
}
