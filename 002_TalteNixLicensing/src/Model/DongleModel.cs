using System;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  /// <summary>
  /// Only the two static instances exist, since the constructor is internal. SuperPro is tag 0 and
  /// KeyLok tag 1, matching the UnionCase numbers.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class DongleType : StructuralValue<DongleType>
  {
    internal readonly int _tag;

    internal static readonly DongleType _unique_SuperPro = new DongleType(0);
    internal static readonly DongleType _unique_KeyLok = new DongleType(1);

    internal DongleType(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static DongleType SuperPro { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => _unique_SuperPro; }
    public static DongleType KeyLok { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get => _unique_KeyLok; }

    /// <summary>
    /// The tag is the whole value, so it is the only entry.
    /// </summary>
    internal override object[] Fields => new object[] { this._tag };
  }

  /// <summary>A dongle found in a slot: the slot index, its serial number and its type.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class DongleInfo : StructuralValue<DongleInfo>
  {
    internal readonly int lpField;
    internal readonly ushort lqField;
    internal readonly DongleType lrField;

    public DongleInfo(int lp, ushort lq, DongleType lr)
    {
      this.lpField = lp;
      this.lqField = lq;
      this.lrField = lr;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int lp => this.lpField;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public ushort lq => this.lqField;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public DongleType lr => this.lrField;

    /// <summary>
    /// Fields are listed in declaration order, matching Field indices 0 to 2.
    /// </summary>
    internal override object[] Fields => new object[] { this.lpField, this.lqField, this.lrField };
  }

  /// <summary>The 64 cells of a dongle's memory, as read into this process.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Block
  {
    /// <summary>
    /// The array is always 64 cells long. The property cannot replace it, but its cells can be
    /// written in place.
    /// </summary>
    public ushort[] buffer { get; } = new ushort[64];
  }

  /// <summary>The packet that the SuperPro driver keeps its session in (see SproNative).</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Handle
  {
    /// <summary>
    /// The array is always 1028 bytes. The property cannot swap it, only its bytes can change.
    /// </summary>
    public byte[] packet { get; } = new byte[1028];
  }

  /// <summary>A dongle's block, with what its kind needs to write it back.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class DongleBlock : StructuralValue<DongleBlock>
  {
    /// <summary>
    /// DongleBlock tags run KeyLok 0, Debug 1, SuperPro 2, which is not the DongleType order. Never
    /// compare a DongleBlock.Tag with a DongleType.Tag.
    /// </summary>
    internal readonly int _tag;

    internal DongleBlock(int tag) => this._tag = tag;

    public int Tag => this._tag;

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static DongleBlock NewKeyLok(Block block) => new KeyLok(block);

    /// <summary>A block held only in memory that reads as a dongle of the emulated type.</summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static DongleBlock NewDebug(Block block, DongleType emulation) => new Debug(block, emulation);

    /// <summary>
    /// block, handle and dirtyBlock are stored as given. No length or null check is made on them
    /// here.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static DongleBlock NewSuperPro(Block block, Handle handle, bool[] dirtyBlock) => new SuperPro(block, handle, dirtyBlock);

    [Serializable]
    public class KeyLok : DongleBlock
    {
      internal readonly Block _block;

      /// <summary>
      /// Case constructors are internal, so code outside this assembly builds cases only through
      /// the New factories.
      /// </summary>
      internal KeyLok(Block block) : base(0) => this._block = block;

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public Block block => this._block;

      internal override object[] Fields => new object[] { this._tag, this._block };
    }

    [Serializable]
    public class Debug : DongleBlock
    {
      internal readonly Block _block;
      internal readonly DongleType _emulation;

      internal Debug(Block block, DongleType emulation) : base(1)
      {
        this._block = block;
        this._emulation = emulation;
      }

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public Block block => this._block;

      [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
      public DongleType emulation => this._emulation;

      internal override object[] Fields => new object[] { this._tag, this._block, this._emulation };
    }

    [Serializable]
    public class SuperPro : DongleBlock
    {
      internal readonly Block _block;
      internal readonly Handle _handle;
      internal readonly bool[] _dirtyBlock;

      internal SuperPro(Block block, Handle handle, bool[] dirtyBlock) : base(2)
      {
        this._block = block;
        this._handle = handle;
        this._dirtyBlock = dirtyBlock;
      }

      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public Block block => this._block;

      [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
      public Handle handle => this._handle;

      [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
      public bool[] dirtyBlock => this._dirtyBlock;

      internal override object[] Fields => new object[] { this._tag, this._block, this._handle, this._dirtyBlock };
    }
  }

  /// <summary>An initialised dongle: what it is (ls) and its memory (lt).</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class DongleData : StructuralValue<DongleData>
  {
    internal readonly DongleInfo lsField;
    internal readonly DongleBlock ltField;

    public DongleData(DongleInfo ls, DongleBlock lt)
    {
      this.lsField = ls;
      this.ltField = lt;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public DongleInfo ls => this.lsField;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public DongleBlock lt => this.ltField;

    /// <summary>The block of whichever kind of dongle this is.</summary>
    public Block Block
    {
      get
      {
        // Debug and KeyLok are matched by type, and anything else is cast to SuperPro. A null lt
        // reaches that cast and throws NullReferenceException.
        switch (this.ltField)
        {
          case DongleBlock.KeyLok keyLok:
            return keyLok._block;
          case DongleBlock.Debug debug:
            return debug._block;
          default:
            return ((DongleBlock.SuperPro) this.ltField)._block;
        }
      }
    }

    /// <summary>
    /// The order ls then lt matches Field indices 0 and 1.
    /// </summary>
    internal override object[] Fields => new object[] { this.lsField, this.ltField };
  }

  /// <summary>
  /// lu: a dongle tied to another machine is tied to this one instead; lv: a dongle tied to another
  /// machine may be used.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class DongleSharingOptions : StructuralValue<DongleSharingOptions>
  {
    internal readonly bool luField;
    internal readonly bool lvField;

    public DongleSharingOptions(bool lu, bool lv)
    {
      this.luField = lu;
      this.lvField = lv;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public bool lu => this.luField;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public bool lv => this.lvField;

    /// <summary>
    /// The order lu then lv matches Field indices 0 and 1.
    /// </summary>
    internal override object[] Fields => new object[] { this.luField, this.lvField };
  }
}
