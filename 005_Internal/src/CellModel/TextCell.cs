/*
 * Holds a mutable record of ten values: an index, a kind, a style, six integer positions or sizes,
 * and a visibility flag, each read and written through its own get and set method. Equality, the
 * == and != operators and the hash code all use every one of the ten fields, so two cells are
 * equal only when each field matches. Deconstruct returns the fields through the getters in the
 * same order as the constructor arguments.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Text.Formatting;

namespace CellModel
{
	/// <summary>
	/// Because this is a struct, assigning or passing a cell copies it, so calling a setter on a
	/// copy (for example one read from a list indexer) leaves the stored cell unchanged.
	/// </summary>
	internal struct TextCell : IEquatable<TextCell>
	{
		private int index;

		private oQwTeduyOi4ETtj5Ouwx.OperandKind kind;

		private CallSiteKinds.Style style;

		private int start;

		private int offset;

		private int depth;

		private int level;

		private int rank;

		private int span;

		private bool visible;

		/// <summary>
		/// Only index, kind, style and start are required; the other five integers default to zero
		/// and visible to false, so new TextCell(3, k, s, 7) equals a cell built from 3, k, s, 7,
		/// 0, 0, 0, 0, 0, false.
		/// </summary>
		public TextCell(int index, oQwTeduyOi4ETtj5Ouwx.OperandKind kind, CallSiteKinds.Style style, int start, int offset = 0, int depth = 0, int level = 0, int rank = 0, int span = 0, bool visible = false)
		{
			this.index = index;
			this.kind = kind;
			this.style = style;
			this.start = start;
			this.offset = offset;
			this.depth = depth;
			this.level = level;
			this.rank = rank;
			this.span = span;
			this.visible = visible;
		}

		public int GetIndex()
		{
			return index;
		}

		public void SetIndex(int value)
		{
			index = value;
		}

		public oQwTeduyOi4ETtj5Ouwx.OperandKind GetKind()
		{
			return kind;
		}

		public void SetKind(oQwTeduyOi4ETtj5Ouwx.OperandKind value)
		{
			kind = value;
		}

		public CallSiteKinds.Style GetStyle()
		{
			return style;
		}

		public void SetStyle(CallSiteKinds.Style value)
		{
			style = value;
		}

		public int GetStart()
		{
			return start;
		}

		public void SetStart(int value)
		{
			start = value;
		}

		public int GetOffset()
		{
			return offset;
		}

		public void SetOffset(int value)
		{
			offset = value;
		}

		public int GetDepth()
		{
			return depth;
		}

		public void SetDepth(int value)
		{
			depth = value;
		}

		public int GetLevel()
		{
			return level;
		}

		public void SetLevel(int value)
		{
			level = value;
		}

		public int GetRank()
		{
			return rank;
		}

		public void SetRank(int value)
		{
			rank = value;
		}

		public int GetSpan()
		{
			return span;
		}

		public void SetSpan(int value)
		{
			span = value;
		}

		public bool GetVisible()
		{
			return visible;
		}

		public void SetVisible(bool value)
		{
			visible = value;
		}

		public override string ToString()
		{
			return IntFormatter.GetString(30223);
		}

		private bool PrintMembers(StringBuilder builder)
		{
			return false;
		}

		/// <summary>
		/// Defined by negating ==, which calls Equals(TextCell), so both operators always agree
		/// with that method.
		/// </summary>
		public static bool operator !=(TextCell left, TextCell right)
		{
			return !(left == right);
		}

		public static bool operator ==(TextCell left, TextCell right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			// Starts from the index hash, then for each later field multiplies the running value
			// by -1521134295 and adds that field's hash; the arithmetic wraps on overflow in the
			// default unchecked context. The fields folded in here must match those compared in
			// Equals, so that equal cells always hash alike.
			return ((((((((EqualityComparer<int>.Default.GetHashCode(index) * -1521134295 + EqualityComparer<oQwTeduyOi4ETtj5Ouwx.OperandKind>.Default.GetHashCode(kind)) * -1521134295 + EqualityComparer<CallSiteKinds.Style>.Default.GetHashCode(style)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(start)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(offset)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(depth)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(level)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(rank)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(span)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(visible);
		}

		public override bool Equals(object obj)
		{
			// A boxed TextCell is unboxed and compared field by field; null or any other type
			// gives false.
			if (obj is TextCell)
			{
				return Equals((TextCell)obj);
			}
			return false;
		}

		public bool Equals(TextCell other)
		{
			// Stops at the first field that differs; visible is compared last.
			if (EqualityComparer<int>.Default.Equals(index, other.index) && EqualityComparer<oQwTeduyOi4ETtj5Ouwx.OperandKind>.Default.Equals(kind, other.kind) && EqualityComparer<CallSiteKinds.Style>.Default.Equals(style, other.style) && EqualityComparer<int>.Default.Equals(start, other.start) && EqualityComparer<int>.Default.Equals(offset, other.offset) && EqualityComparer<int>.Default.Equals(depth, other.depth) && EqualityComparer<int>.Default.Equals(level, other.level) && EqualityComparer<int>.Default.Equals(rank, other.rank) && EqualityComparer<int>.Default.Equals(span, other.span))
			{
				return EqualityComparer<bool>.Default.Equals(visible, other.visible);
			}
			return false;
		}

		public void Deconstruct(out int index, out oQwTeduyOi4ETtj5Ouwx.OperandKind kind, out CallSiteKinds.Style style, out int start, out int offset, out int depth, out int level, out int rank, out int span, out bool visible)
		{
			index = GetIndex();
			kind = GetKind();
			style = GetStyle();
			start = GetStart();
			offset = GetOffset();
			depth = GetDepth();
			level = GetLevel();
			rank = GetRank();
			span = GetSpan();
			visible = GetVisible();
		}
	}
}
