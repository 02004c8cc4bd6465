/*
 * Defines three immutable, serializable F# record types for licensing data: serial numbers with a
 * maintenance date, licence bytes with an update expiration, and a seven-field update record. Each
 * type keeps its fields in backing fields set once by the constructor and exposed through getters.
 * It gets structural equality, ordering and hashing through the Microsoft.FSharp.Core
 * LanguagePrimitives helpers. Comparison and equality walk the fields in declaration order and
 * stop at the first difference. Hashing folds the same fields in reverse order into one mixed
 * integer. ToString uses F# "%+A" formatting, so every record prints with its field names.
 */
using System;
using Microsoft.FSharp.Core;


namespace TalteNix.Licensing
{
  /// <summary>
  /// Pairs an array of serial numbers with one maintenance date. Two instances are equal, and order
  /// the same way, only when the array contents and the date both match.
  /// </summary>
  [Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class MaintenanceInfo : IEquatable<MaintenanceInfo>, global::System.Collections.IStructuralEquatable, global::System.IComparable<MaintenanceInfo>, IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// The array reference is stored exactly as passed to the constructor, so changing its elements
    /// later also changes this record's equality, ordering and hash.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal ushort[] serialNumbersField;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DateTime maintenanceDateField;

    /// <summary>
    /// The CompilationMapping index tells F# tooling that this is record field 0, and the printer
    /// and reflection list the fields in this order.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 0)]
    public ushort[] serialNumbers
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.serialNumbersField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 1)]
    public DateTime maintenanceDate
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.maintenanceDateField;
      }
    }

    /// <summary>
    /// Both arguments are assigned without checks, so a null array is accepted here and is only met
    /// later by the comparison, equality and hash helpers.
    /// </summary>
    public MaintenanceInfo(ushort[] serialNumbers, DateTime maintenanceDate)
    {
      this.serialNumbersField = serialNumbers;
      this.maintenanceDateField = maintenanceDate;
    }

    /// <summary>
    /// Builds an F# printf formatter for "%+A" and applies it to this instance, which yields a
    /// structured listing of both fields by name.
    /// </summary>
    public override string ToString()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<MaintenanceInfo, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<MaintenanceInfo, string>, global::Microsoft.FSharp.Core.Unit, string, string>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by the serial number array first and uses the maintenance date only to break a tie,
    /// so records with different arrays never get as far as comparing dates.
    /// </summary>
    public int CompareTo(MaintenanceInfo obj)
    {
      if (this == null)
      {
        if (obj == null)
        {
          return 0;
        }

        return -1;
      }
      else
      {
        if ((object) obj == null)
        {
          return 1;
        }

        // Arrays are compared structurally through the F# generic comparer, not by reference, so
        // two separately built arrays holding the same values compare as 0.
        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ushort[]>(LanguagePrimitives.GenericComparer, this.serialNumbersField, obj.serialNumbersField);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        // Reached only when the arrays compare equal. An earlier date sorts first, for example 1
        // March before 2 March gives a negative result.
        return DateTime.Compare(this.maintenanceDateField, obj.maintenanceDateField);
      }
    }

    /// <summary>
    /// Casts and defers to the typed overload, so passing an object of another type raises
    /// InvalidCastException instead of returning a value.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((MaintenanceInfo) obj);
    }

    /// <summary>
    /// Same ordering as the typed overload, but the caller's comparer decides how the arrays
    /// compare, which lets structural comparison of nested collections pass its comparer down.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      MaintenanceInfo mi1 = (MaintenanceInfo) obj;
      if (this == null)
      {
        if ((MaintenanceInfo) obj == null)
        {
          return 0;
        }

        return -1;
      }
      else
      {
        if ((MaintenanceInfo) obj == null)
        {
          return 1;
        }

        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ushort[]>(comp, this.serialNumbersField, mi1.serialNumbersField);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        return DateTime.Compare(this.maintenanceDateField, mi1.maintenanceDateField);
      }
    }

    /// <summary>
    /// Starts from 0 and mixes in the date hash and then the array hash, each time adding a
    /// constant to the field hash plus the running value shifted left by 6 and right by 2.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      if (this == null)
      {
        return 0;
      }

      int num = 0;
      // The running value is still 0 here, so this step gives -1640531527 plus the date's hash,
      // and the array step then builds on that result.
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.maintenanceDateField) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ushort[]>(comp, this.serialNumbersField) + ((num << 6) + (num >> 2)));
      return num;
    }

    /// <summary>
    /// Uses the F# generic equality comparer, which hashes the array by its contents and so stays
    /// consistent with Equals for arrays of equal values.
    /// </summary>
    public override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Returns false for null or any other type. Otherwise the date is checked only after the
    /// caller's comparer has found the arrays equal.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        MaintenanceInfo mi1 = obj as MaintenanceInfo;
        if (mi1 != null)
        {
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ushort[]>(comp, this.serialNumbersField, mi1.serialNumbersField))
          {
            return DateTime.Equals(this.maintenanceDateField, mi1.maintenanceDateField);
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      else
      {
        return (object) obj == null;
      }
    }

    /// <summary>
    /// Uses F# ER equality for the array, which compares element by element, and then checks the
    /// date with DateTime.Equals, which compares ticks.
    /// </summary>
    public bool Equals(MaintenanceInfo obj)
    {
      if (this != null)
      {
        if ((object) obj != null)
        {
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ushort[]>(this.serialNumbersField, obj.serialNumbersField))
          {
            return DateTime.Equals(this.maintenanceDateField, obj.maintenanceDateField);
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      else
      {
        return (object) obj == null;
      }
    }

    /// <summary>
    /// Anything that is not a MaintenanceInfo, null included, gives false before the typed Equals
    /// is reached.
    /// </summary>
    public override bool Equals(object obj)
    {
      MaintenanceInfo mi1 = obj as MaintenanceInfo;
      if (mi1 != null)
      {
        return this.Equals(mi1);
      }

      return false;
    }

  }

  /// <summary>
  /// Pairs raw licence bytes with an update expiration date, with the same structural equality,
  /// ordering and hashing pattern as MaintenanceInfo.
  /// </summary>
  [Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class SoftwareInfo : IEquatable<SoftwareInfo>, global::System.Collections.IStructuralEquatable, global::System.IComparable<SoftwareInfo>, IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Held by reference like the serial array above, so changing these bytes after construction
    /// changes how the record compares and hashes.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal byte[] softwareLicDataField;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DateTime updateExpirationField;

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 0)]
    public byte[] softwareLicData
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.softwareLicDataField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 1)]
    public DateTime updateExpiration
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.updateExpirationField;
      }
    }

    /// <summary>
    /// Stores the byte array and the date as given, without copying or validation.
    /// </summary>
    public SoftwareInfo(byte[] softwareLicData, DateTime updateExpiration)
    {
      this.softwareLicDataField = softwareLicData;
      this.updateExpirationField = updateExpiration;
    }

    public override string ToString()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<SoftwareInfo, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<SoftwareInfo, string>, global::Microsoft.FSharp.Core.Unit, string, string>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by the licence bytes first and falls back to the update expiration only when the byte
    /// arrays compare equal.
    /// </summary>
    public int CompareTo(SoftwareInfo obj)
    {
      if (this == null)
      {
        if (obj == null)
        {
          return 0;
        }

        return -1;
      }
      else
      {
        if ((object) obj == null)
        {
          return 1;
        }

        // Byte arrays are compared by content through the F# generic comparer, so equal bytes in
        // distinct arrays give 0 and the dates then decide.
        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<byte[]>(LanguagePrimitives.GenericComparer, this.softwareLicDataField, obj.softwareLicDataField);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        return DateTime.Compare(this.updateExpirationField, obj.updateExpirationField);
      }
    }

    public int CompareTo(object obj)
    {
      return this.CompareTo((SoftwareInfo) obj);
    }

    /// <summary>
    /// Same field order as the typed overload, but the byte arrays are compared with the caller's
    /// comparer.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      SoftwareInfo i1 = (SoftwareInfo) obj;
      if (this == null)
      {
        if ((SoftwareInfo) obj == null)
        {
          return 0;
        }

        return -1;
      }
      else
      {
        if ((SoftwareInfo) obj == null)
        {
          return 1;
        }

        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<byte[]>(comp, this.softwareLicDataField, i1.softwareLicDataField);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        return DateTime.Compare(this.updateExpirationField, i1.updateExpirationField);
      }
    }

    /// <summary>
    /// Mixes the expiration hash first and the byte array hash second, using the same shift-and-add
    /// step as MaintenanceInfo.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      if (this == null)
      {
        return 0;
      }

      int num = 0;
      // With the running value at 0 this gives -1640531527 plus the date's hash.
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.updateExpirationField) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<byte[]>(comp, this.softwareLicDataField) + ((num << 6) + (num >> 2)));
      return num;
    }

    public override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A non-SoftwareInfo or null argument gives false. Otherwise both the bytes, through the
    /// caller's comparer, and the date must match.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        SoftwareInfo i1 = obj as SoftwareInfo;
        if (i1 != null)
        {
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<byte[]>(comp, this.softwareLicDataField, i1.softwareLicDataField))
          {
            return DateTime.Equals(this.updateExpirationField, i1.updateExpirationField);
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      else
      {
        return (object) obj == null;
      }
    }

    /// <summary>
    /// The byte arrays are checked element by element with ER equality before the expiration dates
    /// are compared.
    /// </summary>
    public bool Equals(SoftwareInfo obj)
    {
      if (this != null)
      {
        if ((object) obj != null)
        {
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<byte[]>(this.softwareLicDataField, obj.softwareLicDataField))
          {
            return DateTime.Equals(this.updateExpirationField, obj.updateExpirationField);
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      else
      {
        return (object) obj == null;
      }
    }

    /// <summary>
    /// Filters out null and foreign types, then defers to the typed Equals.
    /// </summary>
    public override bool Equals(object obj)
    {
      SoftwareInfo i1 = obj as SoftwareInfo;
      if (i1 != null)
      {
        return this.Equals(i1);
      }

      return false;
    }
  }

  /// <summary>
  /// Holds seven licence attributes as a single record: two dates, a licence type, options, a
  /// lifetime, a dongle type and one serial number. Ordering, equality and hashing all use every
  /// one of the seven fields.
  /// </summary>
  [Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class FullUpdateInfo : IEquatable<FullUpdateInfo>, global::System.Collections.IStructuralEquatable, global::System.IComparable<FullUpdateInfo>, IComparable, global::System.Collections.IStructuralComparable
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DateTime updateExpirationField;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal LicenseTypeEnum licenseTypeField;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal LicenseTypeOptions optionsField;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Lifetime lifetimeField;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DongleType dongleTypeField;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DateTime maintenanceDateField;

    /// <summary>
    /// A single 16-bit serial number, so its value always lies between 0 and 65535.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal ushort serialNumberField;

    /// <summary>
    /// Field index 0 is also the first key that CompareTo and Equals check.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 0)]
    public DateTime updateExpiration
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.updateExpirationField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 1)]
    public LicenseTypeEnum licenseType
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.licenseTypeField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 2)]
    public LicenseTypeOptions options
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.optionsField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 3)]
    public Lifetime lifetime
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.lifetimeField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 4)]
    public DongleType dongleType
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.dongleTypeField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 5)]
    public DateTime maintenanceDate
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.maintenanceDateField;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 6)]
    public ushort serialNumber
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this.serialNumberField;
      }
    }

    /// <summary>
    /// Assigns all seven values unchanged. Only options, lifetime and dongleType are reference-like
    /// members whose own comparison code is called later.
    /// </summary>
    public FullUpdateInfo(DateTime updateExpiration, LicenseTypeEnum licenseType, LicenseTypeOptions options, Lifetime lifetime, DongleType dongleType, DateTime maintenanceDate, ushort serialNumber)
    {
      this.updateExpirationField = updateExpiration;
      this.licenseTypeField = licenseType;
      this.optionsField = options;
      this.lifetimeField = lifetime;
      this.dongleTypeField = dongleType;
      this.maintenanceDateField = maintenanceDate;
      this.serialNumberField = serialNumber;
    }

    public override string ToString()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<FullUpdateInfo, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<FullUpdateInfo, string>, global::Microsoft.FSharp.Core.Unit, string, string>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Compares the fields in declaration order: updateExpiration, licenseType, options, lifetime,
    /// dongleType, maintenanceDate and finally serialNumber. The first one that differs decides the
    /// result.
    /// </summary>
    public int CompareTo(FullUpdateInfo obj)
    {
      if (this == null)
      {
        if (obj == null)
        {
          return 0;
        }

        return -1;
      }
      else
      {
        if ((object) obj == null)
        {
          return 1;
        }

        int num;
        num = DateTime.Compare(this.updateExpirationField, obj.updateExpirationField);
        {
          if (num < 0)
          {
            return num;
          }

          if (num > 0)
          {
            return num;
          }
        }

        // Gives -1, 0 or 1 from the licence types read as ushort. For example, 2 against 5 gives 0
        // - 1 = -1.
        num = ((ushort) this.licenseTypeField > (ushort) obj.licenseTypeField ? 1 : 0) - ((ushort) this.licenseTypeField < (ushort) obj.licenseTypeField ? 1 : 0);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        // options, lifetime and dongleType each supply their own structural CompareTo, which is
        // given the F# generic comparer here.
        num = this.optionsField.CompareTo((object) obj.optionsField, LanguagePrimitives.GenericComparer);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        num = this.lifetimeField.CompareTo((object) obj.lifetimeField, LanguagePrimitives.GenericComparer);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        num = this.dongleTypeField.CompareTo((object) obj.dongleTypeField, LanguagePrimitives.GenericComparer);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        num = DateTime.Compare(this.maintenanceDateField, obj.maintenanceDateField);
        {
          if (num < 0)
          {
            return num;
          }

          if (num > 0)
          {
            return num;
          }
        }

        // Both values are widened to int before subtracting, so the difference stays within -65535
        // to 65535 and cannot overflow. For example, 3 against 10 gives -7.
        num = (int) this.serialNumberField - (int) obj.serialNumberField;
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        // All seven fields matched, so the two records sort as equal.
        return 0;
      }
    }

    public int CompareTo(object obj)
    {
      return this.CompareTo((FullUpdateInfo) obj);
    }

    /// <summary>
    /// Same seven-step order as the typed CompareTo, but the caller's comparer is passed on to
    /// options, lifetime and dongleType.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      FullUpdateInfo fui1 = (FullUpdateInfo) obj;
      if (this == null)
      {
        if ((FullUpdateInfo) obj == null)
        {
          return 0;
        }

        return -1;
      }
      else
      {
        if ((FullUpdateInfo) obj == null)
        {
          return 1;
        }

        int num = DateTime.Compare(this.updateExpirationField, fui1.updateExpirationField);
        {
          if (num < 0)
          {
            return num;
          }

          if (num > 0)
          {
            return num;
          }
        }

        num = ((ushort) this.licenseTypeField > (ushort) fui1.licenseTypeField ? 1 : 0) - ((ushort) this.licenseTypeField < (ushort) fui1.licenseTypeField ? 1 : 0);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        // Unlike the typed overload, this passes the comparer it received instead of
        // LanguagePrimitives.GenericComparer.
        num = this.optionsField.CompareTo((object) fui1.optionsField, comp);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        num = this.lifetimeField.CompareTo((object) fui1.lifetimeField, comp);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        num = this.dongleTypeField.CompareTo((object) fui1.dongleTypeField, comp);
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        num = DateTime.Compare(this.maintenanceDateField, fui1.maintenanceDateField);
        {
          if (num < 0)
          {
            return num;
          }

          if (num > 0)
          {
            return num;
          }
        }

        num = (int) this.serialNumberField - (int) fui1.serialNumberField;
        if (num < 0)
        {
          return num;
        }

        if (num > 0)
        {
          return num;
        }

        return 0;
      }
    }

    /// <summary>
    /// Folds the fields in reverse declaration order, starting from serialNumber and ending with
    /// updateExpiration, and each step uses the same constant-plus-shift mixing as the other
    /// records.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      if (this == null)
      {
        return 0;
      }

      int num = 0;
      // The running value is 0 at first, so a serial number of 5 gives -1640531527 + 5 =
      // -1640531522, and that result feeds the maintenance date step.
      num = -1640531527 + ((int) this.serialNumberField + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.maintenanceDateField) + ((num << 6) + (num >> 2)));
      // The three structured members hash themselves with the given comparer, which keeps the hash
      // consistent with the structural Equals below.
      num = -1640531527 + (this.dongleTypeField.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (this.lifetimeField.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (this.optionsField.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      // The licence type enters the hash as its plain integer value, with no comparer involved.
      num = -1640531527 + ((int) this.licenseTypeField + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.updateExpirationField) + ((num << 6) + (num >> 2)));
      return num;
    }

    public override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Checks the fields in declaration order and returns false at the first mismatch. The three
    /// structured members are compared through the caller's comparer.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        FullUpdateInfo fui1 = obj as FullUpdateInfo;
        if (fui1 != null)
        {
          if (DateTime.Equals(this.updateExpirationField, fui1.updateExpirationField))
          {
            // The licence type is an enum, so == compares its underlying values directly.
            if (this.licenseTypeField == fui1.licenseTypeField)
            {
              if (this.optionsField.Equals((object) fui1.optionsField, comp))
              {
                if (this.lifetimeField.Equals((object) fui1.lifetimeField, comp))
                {
                  if (this.dongleTypeField.Equals((object) fui1.dongleTypeField, comp))
                  {
                    if (DateTime.Equals(this.maintenanceDateField, fui1.maintenanceDateField))
                    {
                      if (this.serialNumberField == fui1.serialNumberField)
                      {
                        return true;
                      }
                      else
                      {
                        return false;
                      }
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      else
      {
        return (object) obj == null;
      }
    }

    /// <summary>
    /// Same field-by-field chain, but options, lifetime and dongleType use their own Equals
    /// overloads instead of a supplied comparer.
    /// </summary>
    public bool Equals(FullUpdateInfo obj)
    {
      if (this != null)
      {
        if ((object) obj != null)
        {
          if (DateTime.Equals(this.updateExpirationField, obj.updateExpirationField))
          {
            if (this.licenseTypeField == obj.licenseTypeField)
            {
              // Delegates to the options type's own equality, so whatever that type counts as
              // equal decides this step.
              if (this.optionsField.Equals(obj.optionsField))
              {
                if (this.lifetimeField.Equals(obj.lifetimeField))
                {
                  if (this.dongleTypeField.Equals(obj.dongleTypeField))
                  {
                    if (DateTime.Equals(this.maintenanceDateField, obj.maintenanceDateField))
                    {
                      if (this.serialNumberField == obj.serialNumberField)
                      {
                        return true;
                      }
                      else
                      {
                        return false;
                      }
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      else
      {
        return (object) obj == null;
      }
    }

    /// <summary>
    /// Null or another type gives false. A FullUpdateInfo goes through the typed seven-field check.
    /// </summary>
    public override bool Equals(object obj)
    {
      FullUpdateInfo fui1 = obj as FullUpdateInfo;
      if (fui1 != null)
      {
        return this.Equals(fui1);
      }

      return false;
    }
  }
}
