/*
 * Represents where a license provider comes from as a closed tagged union with three cases: a
 * Dongle carrying a DongleInfo, a SoftwareFile carrying a SoftwareFileInfo, and a Merge case with
 * no data that is shared as one static instance. Callers build values through NewDongle,
 * NewSoftwareFile and the Merge property, because every constructor is internal. Each case maps to
 * an integer Tag (Dongle 0, SoftwareFile 1, Merge 2). Equality, ordering and hashing all look at
 * the Tag first and compare payloads only for values of the same case. Nested proxy classes
 * control how the debugger shows each case.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  /// <summary>
  /// Both the equatable and comparable interface families are implemented. The structural overloads
  /// take an outside comparer for the payload, while the plain overloads fall back to the generic
  /// comparers.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class ProviderSource : IEquatable<ProviderSource>, IStructuralEquatable, IComparable<ProviderSource>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// The single Merge instance handed out by the Merge property, so every Merge obtained that way
    /// is the same reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ProviderSource _unique_Merge = new ProviderSource._Merge();

    /// <summary>
    /// Internal so that only the nested case classes can derive from it, which keeps the set of
    /// cases fixed to the three that the Tag logic knows.
    /// </summary>
    [DebuggerNonUserCode]
    internal ProviderSource()
    {
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsDongle => this is ProviderSource.Dongle;

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsSoftwareFile => this is ProviderSource.SoftwareFile;

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ProviderSource Merge
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      get
      {
        // Returns the cached instance, so no allocation happens per call.
        return ProviderSource._unique_Merge;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsMerge => this is ProviderSource._Merge;

    /// <summary>
    /// Anything that is neither Merge nor SoftwareFile counts as 0, that is Dongle. These numbers
    /// must stay in step with the inline tag switches in both Equals methods and with the Merge
    /// hash.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag => this is ProviderSource._Merge ? 2 : (this is ProviderSource.SoftwareFile ? 1 : 0);

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static ProviderSource NewDongle(DongleInfo item)
    {
      return new ProviderSource.Dongle(item);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static ProviderSource NewSoftwareFile(SoftwareFileInfo item)
    {
      return new ProviderSource.SoftwareFile(item);
    }

    [DebuggerNonUserCode]
    [SpecialName]
    internal object __DebugDisplay()
    {
      // Builds the debugger text through FSharp.Core printf formatting with the %+0.8A specifier,
      // while ToString below uses plain %+A.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProviderSource, string>>(new PrintfFormat<FSharpFunc<ProviderSource, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProviderSource, string>>(new PrintfFormat<FSharpFunc<ProviderSource, string>, Unit, string, string, ProviderSource>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by Tag first, so any Dongle (0) sorts before a Merge (2), and the result is 0 - 2 =
    /// -2. Payloads are compared with the generic comparer only within the same case. Two Merge
    /// values fall through to 0.
    /// </summary>
    public int CompareTo(ProviderSource obj)
    {
      if (this == null)
        return obj == null ? 0 : -1;
      if (obj == null)
        return 1;
      int tag1 = ((ProviderSource) this).Tag;
      int tag2 = ((ProviderSource) obj).Tag;
      if (tag1 != tag2)
        return tag1 - tag2;
      if (this is ProviderSource.Dongle dongle)
        return dongle.Item.CompareTo(((ProviderSource.Dongle) obj).Item, LanguagePrimitives.GenericComparer);
      return this is ProviderSource.SoftwareFile softwareFile ? softwareFile.Item.CompareTo(((ProviderSource.SoftwareFile) obj).Item, LanguagePrimitives.GenericComparer) : 0;
    }

    public int CompareTo(object obj)
    {
      // A null argument passes through the cast and compares as smaller, returning 1. An argument
      // that is not a ProviderSource throws InvalidCastException from the cast.
      return ((ProviderSource) this).CompareTo((ProviderSource) obj);
    }

    /// <summary>
    /// Gives the same ordering as the typed CompareTo, but hands the supplied comparer to the
    /// payload comparison so the caller decides how DongleInfo or SoftwareFileInfo contents
    /// compare.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      ProviderSource obj1 = (ProviderSource) obj;
      if (this == null)
        return obj1 == null ? 0 : -1;
      if ((ProviderSource) obj == null)
        return 1;
      int tag1 = ((ProviderSource) this).Tag;
      int tag2 = obj1.Tag;
      if (tag1 != tag2)
        return tag1 - tag2;
      if (this is ProviderSource.Dongle dongle)
        return dongle.Item.CompareTo(((ProviderSource.Dongle) obj1).Item, comp);
      return this is ProviderSource.SoftwareFile softwareFile ? softwareFile.Item.CompareTo(((ProviderSource.SoftwareFile) obj1).Item, comp) : 0;
    }

    public int GetHashCode(IEqualityComparer comp)
    {
      if (this == null)
        return 0;
      if (this is ProviderSource.Dongle dongle)
      {
        int hash = 0;
        // With seed 0, (0 << 6) + (0 >> 2) is 0, so a Dongle hashes to the fixed constant plus its
        // payload hash under the given comparer.
        hash = -1640531527 + (dongle.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      // Only Merge reaches this return, so Merge always hashes to its tag value 2.
      if (!(this is ProviderSource.SoftwareFile))
        return this is ProviderSource._Merge ? 2 : this is ProviderSource.SoftwareFile ? 1 : 0;
      ProviderSource.SoftwareFile softwareFile = (ProviderSource.SoftwareFile) this;
      // Seed 1 adds (1 << 6) + (1 >> 2) = 64 + 0 = 64, so a SoftwareFile and a Dongle whose
      // payloads hash alike still get hashes 64 apart.
      int hash1 = 1;
      hash1 = -1640531527 + (softwareFile.item.GetHashCode(comp) + ((hash1 << 6) + (hash1 >> 2)));
      return hash1;
    }

    public override sealed int GetHashCode()
    {
      // Sealed and paired with the sealed Equals(object), so subclasses cannot make the hash
      // disagree with equality. Payloads are hashed with the generic equality comparer.
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Returns false for any argument that is not a ProviderSource. It computes both tags inline
    /// and compares payloads with the supplied comparer only when the tags match, so any two Merge
    /// values are equal.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        if (!(obj is ProviderSource other))
          return false;
        int num1;
        switch (other)
        {
          case ProviderSource._Merge _:
            num1 = 2;
            break;
          case ProviderSource.SoftwareFile _:
            num1 = 1;
            break;
          default:
            num1 = 0;
            break;
        }
        int num2 = num1;
        int num3;
        switch (this)
        {
          case ProviderSource._Merge _:
            num3 = 2;
            break;
          case ProviderSource.SoftwareFile _:
            num3 = 1;
            break;
          default:
            num3 = 0;
            break;
        }
        int num4 = num3;
        if (num2 == num4)
        {
          if (this is ProviderSource.Dongle dongle)
            return dongle.Item.Equals(((ProviderSource.Dongle) other).Item, comp);
          if (this is ProviderSource.SoftwareFile softwareFile)
            return softwareFile.Item.Equals(((ProviderSource.SoftwareFile) other).Item, comp);
          return true;
        }
      }
      else if (obj == null)
        return true;
      return false;
    }

    /// <summary>
    /// Reads the lq field of the Dongle payload, and every other case yields 0. A result of 0
    /// therefore does not by itself tell a Dongle apart from the other cases.
    /// </summary>
    public ushort Serial => this is ProviderSource.Dongle ? ((ProviderSource.Dongle) this).Item.lq : (ushort) 0;

    public sealed override bool Equals(object obj)
    {
      // Delegates to the typed Equals, which compares payloads with their own Equals rather than
      // with a supplied comparer.
      return obj is ProviderSource && this.Equals((ProviderSource) obj);
    }

    public bool Equals(ProviderSource obj)
    {
      if (this != null)
      {
        if (obj == null)
          return false;
        int num1;
        switch (obj)
        {
          case ProviderSource._Merge _:
            num1 = 2;
            break;
          case ProviderSource.SoftwareFile _:
            num1 = 1;
            break;
          default:
            num1 = 0;
            break;
        }
        int num2 = num1;
        int num3;
        switch (this)
        {
          case ProviderSource._Merge _:
            num3 = 2;
            break;
          case ProviderSource.SoftwareFile _:
            num3 = 1;
            break;
          default:
            num3 = 0;
            break;
        }
        int num4 = num3;
        if (num2 == num4)
        {
          // The casts succeed because matching tags mean both values are the same case. Equality
          // then rests entirely on DongleInfo's and SoftwareFileInfo's own Equals.
          if (this is ProviderSource.Dongle dongle)
            return dongle.item.Equals(((ProviderSource.Dongle) obj).item);
          if (this is ProviderSource.SoftwareFile softwareFile)
            return softwareFile.item.Equals(((ProviderSource.SoftwareFile) obj).item);
          return true;
        }
      }
      else if (obj == null)
        return true;
      return false;
    }

    /// <summary>
    /// The case with tag 0. Its payload is readonly and set only by the internal constructor that
    /// NewDongle calls.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ProviderSource.DongleProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Dongle : ProviderSource
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly DongleInfo item;

      [DebuggerNonUserCode]
      internal Dongle(DongleInfo item)
      {
        this.item = item;
      }

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public DongleInfo Item => this.item;
    }

    /// <summary>
    /// The case with tag 1, built only through NewSoftwareFile, and its readonly payload is exposed
    /// as Item.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ProviderSource.SoftwareFileProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class SoftwareFile : ProviderSource
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly SoftwareFileInfo item;

      [DebuggerNonUserCode]
      internal SoftwareFile(SoftwareFileInfo item)
      {
        this.item = item;
      }

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public SoftwareFileInfo Item => this.item;
    }

    /// <summary>
    /// Internal case class, so outside code reaches it only through the Merge property and IsMerge.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ProviderSource.MergeProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class _Merge : ProviderSource
    {
      [DebuggerNonUserCode]
      internal _Merge()
      {
      }
    }

    /// <summary>
    /// Debugger view for Dongle that shows just the payload, as Item.
    /// </summary>
    [SpecialName]
    internal class DongleProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ProviderSource.Dongle _obj;

      [DebuggerNonUserCode]
      public DongleProxy(ProviderSource.Dongle obj)
      {
        this._obj = obj;
      }

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public DongleInfo Item => this._obj.item;
    }

    /// <summary>
    /// Debugger view for SoftwareFile that shows just the payload, as Item.
    /// </summary>
    [SpecialName]
    internal class SoftwareFileProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ProviderSource.SoftwareFile _obj;

      [DebuggerNonUserCode]
      public SoftwareFileProxy(ProviderSource.SoftwareFile obj)
      {
        this._obj = obj;
      }

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public SoftwareFileInfo Item => this._obj.item;
    }

    /// <summary>
    /// Debugger view for Merge with no members, since that case carries no data.
    /// </summary>
    [SpecialName]
    internal class MergeProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ProviderSource._Merge _obj;

      [DebuggerNonUserCode]
      public MergeProxy(ProviderSource._Merge obj)
      {
        this._obj = obj;
      }
    }
  }
}
