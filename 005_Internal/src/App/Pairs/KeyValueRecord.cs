/*
 * Pairs a row index with a ValueToken in a mutable value type, and its equality, hashing and
 * deconstruction all use both fields. Code reads and writes the fields only through the getter and
 * setter pairs.
 */
#pragma warning disable
using System;
using System.ComponentModel;

namespace App.Pairs;

[Description("~A17C0D2E/8F180C06714F25AC")]
internal struct KeyValueRecord : IEquatable<KeyValueRecord>
{
	private int rowIndex;

	private YG157kuooVcoIdQs5FdV.ValueToken token;

	public KeyValueRecord(int rowIndex, YG157kuooVcoIdQs5FdV.ValueToken token)
	{
		// Runs before the fields are assigned. A default(KeyValueRecord) or a zero-filled array
		// element never runs this constructor, so it skips this call.
		Bootstrap.Initializer.EnsureLoaded();
		this.rowIndex = rowIndex;
		this.token = token;
	}

	public int GetRowIndex()
	{
		return rowIndex;
	}

	/// <summary>
	/// Because this is a struct, calling the setter on a copy, such as a value returned by an
	/// indexer, leaves the original unchanged.
	/// </summary>
	public void SetRowIndex(int value)
	{
		rowIndex = value;
	}

	public YG157kuooVcoIdQs5FdV.ValueToken GetToken()
	{
		return token;
	}

	public void SetToken(YG157kuooVcoIdQs5FdV.ValueToken value)
	{
		token = value;
	}

	public override string ToString()
	{
		return global::Text.Formatting.IntFormatter.GetString(30228);
	}

	private bool PrintMembers(System.Text.StringBuilder builder)
	{
		return false;
	}

	public static bool operator !=(KeyValueRecord left, KeyValueRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(KeyValueRecord left, KeyValueRecord right)
	{
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		// The row index hash is scaled by the constant and then the token hash is added, so
		// records that compare equal always hash alike.
		return System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(rowIndex) * -1521134295 + System.Collections.Generic.EqualityComparer<YG157kuooVcoIdQs5FdV.ValueToken>.Default.GetHashCode(token);
	}

	public override bool Equals(object obj)
	{
		if (obj is KeyValueRecord)
		{
			return Equals((KeyValueRecord)obj);
		}
		return false;
	}

	public bool Equals(KeyValueRecord other)
	{
		if (System.Collections.Generic.EqualityComparer<int>.Default.Equals(rowIndex, other.rowIndex))
		{
			return System.Collections.Generic.EqualityComparer<YG157kuooVcoIdQs5FdV.ValueToken>.Default.Equals(token, other.token);
		}
		return false;
	}

	public void Deconstruct(out int rowIndex, out YG157kuooVcoIdQs5FdV.ValueToken token)
	{
		rowIndex = GetRowIndex();
		token = GetToken();
	}
}
