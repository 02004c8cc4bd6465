/*
 * A mutable value type for a run of consecutive positions: it starts at start, covers length
 * positions and uses the clause array at index in ClauseMap. Equality and hashing compare all
 * three fields.
 */
using App.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace RangeMapping;

[Description("~A17C0D2E/FC8FFF9387DC9579")]
internal struct RangeEntry : IEquatable<RangeEntry>
{
	private int start;

	private int length;

	private int index;

	public RangeEntry(int start, int length, int index)
	{
		this.start = start;
		this.length = length;
		this.index = index;
	}

	public int GetStart()
	{
		return start;
	}

	public void SetStart(int value)
	{
		start = value;
	}

	public int GetLength()
	{
		return length;
	}

	public void SetLength(int value)
	{
		length = value;
	}

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	/// <summary>
	/// The end is exclusive: start 3 and length 2 give 5, and position 5 is not covered. Because of
	/// checked, a sum past int.MaxValue throws OverflowException instead of wrapping.
	/// </summary>
	internal int GetEnd()
	{
		return checked(GetStart() + GetLength());
	}

	public override string ToString()
	{
		return NumberText.FormatInt(30225);
	}

	public static bool operator !=(RangeEntry a, RangeEntry b)
	{
		return !(a == b);
	}

	public static bool operator ==(RangeEntry a, RangeEntry b)
	{
		return a.Equals(b);
	}

	public override int GetHashCode()
	{
		// Combines the three fields in the same order that Equals compares them.
		return (EqualityComparer<int>.Default.GetHashCode(start) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(length)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(index);
	}

	public override bool Equals(object obj)
	{
		if (obj is RangeEntry)
		{
			return Equals((RangeEntry)obj);
		}
		return false;
	}

	public bool Equals(RangeEntry other)
	{
		if (EqualityComparer<int>.Default.Equals(start, other.start) && EqualityComparer<int>.Default.Equals(length, other.length))
		{
			return EqualityComparer<int>.Default.Equals(index, other.index);
		}
		return false;
	}

	public void Deconstruct(out int start, out int length, out int index)
	{
		start = GetStart();
		length = GetLength();
		index = GetIndex();
	}
}
