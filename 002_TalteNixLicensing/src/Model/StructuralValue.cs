/*
 * Gives a subclass value semantics through one member, Fields: ordering, hashing and equality all
 * walk that array, and the overloads without a comparer pass F#'s generic comparers to the ones
 * that take one.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  /// <summary>
  /// The structural equality, ordering and hashing that F# gives its records and unions, shared by
  /// the model types: a value is its fields (a union's tag first), compared in order with F#'s
  /// generic comparison, so arrays and lists count by content.
  /// </summary>
  [Serializable]
  public abstract class StructuralValue<T> : IEquatable<T>, IStructuralEquatable, IComparable<T>, IComparable, IStructuralComparable
    where T : StructuralValue<T>
  {
    /// <summary>
    /// The order here is the comparison order and also feeds the hash, so reordering changes
    /// sorting and hash values.
    /// </summary>
    internal abstract object[] Fields { get; }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<T, string>>(new PrintfFormat<FSharpFunc<T, string>, Unit, string, string, T>("%+A")).Invoke((T) this);
    }

    public int CompareTo(object obj, IComparer comp)
    {
      if (obj == null)
        return 1;
      object[] fields = this.Fields;
      object[] other = ((T) obj).Fields;
      // Fields are compared pairwise up to the shorter length and the first nonzero result wins,
      // e.g. [1, 2] against [1, 3] is negative at index 1; only on a full tie does the longer
      // array count greater.
      for (int i = 0; i < fields.Length && i < other.Length; i++)
      {
        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<object>(comp, fields[i], other[i]);
        if (num != 0)
          return num;
      }
      return fields.Length - other.Length;
    }

    public int CompareTo(T obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

    public int CompareTo(object obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

    public int GetHashCode(IEqualityComparer comp)
    {
      int num = 0;
      object[] fields = this.Fields;
      for (int i = fields.Length - 1; i >= 0; i--)
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<object>(comp, fields[i]) + ((num << 6) + (num >> 2)));
      return num;
    }

    public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    public bool Equals(object obj, IEqualityComparer comp)
    {
      return obj is T other && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object[]>(comp, this.Fields, other.Fields);
    }

    /// <summary>
    /// The ER comparer lets a value with a NaN field equal itself.
    /// </summary>
    public bool Equals(T obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

    public sealed override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
  }
}
