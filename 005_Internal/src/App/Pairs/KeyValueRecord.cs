#pragma warning disable
using System;
using System.ComponentModel;

namespace App.Pairs;

[Description("~A17C0D2E/8F180C06714F25AC")]
internal struct KeyValueRecord : IEquatable<KeyValueRecord>
{
	private int rowIndex;

	private YG157kuooVcoIdQs5FdV.ValueToken token;

	public KeyValueRecord(int o, YG157kuooVcoIdQs5FdV.ValueToken s)
	{
		Bootstrap.Initializer.EnsureLoaded();
		rowIndex = o;
		token = s;
	}

	public int GetRowIndex()
	{
		return rowIndex;
	}

	/// <summary>
	/// This is a mutable struct, so changing a field of a record already used as a dictionary key
	/// or set member changes its hash and breaks lookup.
	/// </summary>
	public void SetRowIndex(int o)
	{
		rowIndex = o;
	}

	public YG157kuooVcoIdQs5FdV.ValueToken GetToken()
	{
		return token;
	}

	public void SetToken(YG157kuooVcoIdQs5FdV.ValueToken o)
	{
		token = o;
	}

	public override string ToString()
	{
		return global::Text.Formatting.IntFormatter.GetString(30228);
	}

	private bool PrintMembers(System.Text.StringBuilder o)
	{
		return false;
	}

	public static bool operator !=(KeyValueRecord o, KeyValueRecord s)
	{
		return !(o == s);
	}

	public static bool operator ==(KeyValueRecord o, KeyValueRecord s)
	{
		return o.Equals(s);
	}

	public override int GetHashCode()
	{
		// Combines the row index and token hashes; the product may overflow and wrap, which is
		// fine for a hash. Equal records always hash alike.
		return System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(rowIndex) * -1521134295 + System.Collections.Generic.EqualityComparer<YG157kuooVcoIdQs5FdV.ValueToken>.Default.GetHashCode(token);
	}

	public override bool Equals(object o)
	{
		if (o is KeyValueRecord)
		{
			return Equals((KeyValueRecord)o);
		}
		return false;
	}

	public bool Equals(KeyValueRecord o)
	{
		// Records are equal only when both the row index and the token match, the token compared
		// by the default comparer.
		if (System.Collections.Generic.EqualityComparer<int>.Default.Equals(rowIndex, o.rowIndex))
		{
			return System.Collections.Generic.EqualityComparer<YG157kuooVcoIdQs5FdV.ValueToken>.Default.Equals(token, o.token);
		}
		return false;
	}

	/// <summary>
	/// Yields the row index first, then the token.
	/// </summary>
	public void Deconstruct(out int o, out YG157kuooVcoIdQs5FdV.ValueToken s)
	{
		o = GetRowIndex();
		s = GetToken();
	}
}
