using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  /// <summary>Fixed, Floating or Enterprise; the tags order them, Enterprise highest.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class LicenseType : StructuralValue<LicenseType>
  {
    internal readonly int _tag;

    /// <summary>
    /// These three are the only instances, since the constructor is internal. A copy made by
    /// serialisation is a separate object, so rank and test by Tag or the Is properties rather than
    /// by reference.
    /// </summary>
    internal static readonly LicenseType _unique_Fixed = new LicenseType(0);
    internal static readonly LicenseType _unique_Floating = new LicenseType(1);
    internal static readonly LicenseType _unique_Enterprise = new LicenseType(2);

    internal LicenseType(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static LicenseType Fixed { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => _unique_Fixed; }
    public static LicenseType Floating { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get => _unique_Floating; }
    public static LicenseType Enterprise { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get => _unique_Enterprise; }

    public bool IsFixed => this._tag == 0;
    public bool IsFloating => this._tag == 1;
    public bool IsEnterprise => this._tag == 2;

    internal override object[] Fields => new object[] { this._tag };
  }

  /// <summary>The options a licence grants besides its seats.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class LicenseOptionType : StructuralValue<LicenseOptionType>
  {
    /// <summary>
    /// AllowCli is tag 0 and PdfCreatorEnabled tag 1. There are no Is helpers, so callers test Tag
    /// or compare with the static instances.
    /// </summary>
    internal readonly int _tag;

    internal static readonly LicenseOptionType _unique_AllowCli = new LicenseOptionType(0);
    internal static readonly LicenseOptionType _unique_PdfCreatorEnabled = new LicenseOptionType(1);

    internal LicenseOptionType(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static LicenseOptionType AllowCli { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => _unique_AllowCli; }
    public static LicenseOptionType PdfCreatorEnabled { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get => _unique_PdfCreatorEnabled; }

    internal override object[] Fields => new object[] { this._tag };
  }

  /// <summary>
  /// Permanent and NotLicensed are shared singletons at tags 0 and 2. Temporary, at tag 1, is a
  /// fresh object on every NewTemporary call.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class Lifetime : StructuralValue<Lifetime>
  {
    internal readonly int _tag;

    internal static readonly Lifetime _unique_Permanent = new _Permanent();
    internal static readonly Lifetime _unique_NotLicensed = new _NotLicensed();

    internal Lifetime(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static Lifetime Permanent { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => _unique_Permanent; }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static Lifetime NewTemporary(DateTime expires) => new Temporary(expires);

    /// <summary>
    /// NotLicensed has no Is property, so test Tag == 2 or the case type.
    /// </summary>
    public static Lifetime NotLicensed { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get => _unique_NotLicensed; }

    public bool IsPermanent => this._tag == 0;
    public bool IsTemporary => this._tag == 1;

    /// <summary>
    /// For the singleton cases the tag is the whole value. Temporary overrides this to add its
    /// expiry.
    /// </summary>
    internal override object[] Fields => new object[] { this._tag };

    [Serializable]
    internal class _Permanent : Lifetime
    {
      internal _Permanent() : base(0) { }
    }

    [Serializable]
    public class Temporary : Lifetime
    {
      /// <summary>
      /// The expiry is stored as given. Its Kind is not normalised here.
      /// </summary>
      internal readonly DateTime _expires;

      internal Temporary(DateTime expires) : base(1) => this._expires = expires;

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public DateTime expires => this._expires;

      internal override object[] Fields => new object[] { this._tag, this._expires };
    }

    [Serializable]
    internal class _NotLicensed : Lifetime
    {
      internal _NotLicensed() : base(2) { }
    }
  }

  /// <summary>
  /// NoId is a singleton at tag 0, while Id and NameAndId are fresh objects at tags 1 and 2. There
  /// is no Is property, so switch on Tag or on the case type.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class Customer : StructuralValue<Customer>
  {
    internal readonly int _tag;

    internal static readonly Customer _unique_NoId = new _NoId();

    internal Customer(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static Customer NoId { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => _unique_NoId; }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static Customer NewId(ushort item) => new Id(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static Customer NewNameAndId(ushort item1, string item2) => new NameAndId(item1, item2);

    internal override object[] Fields => new object[] { this._tag };

    [Serializable]
    internal class _NoId : Customer
    {
      internal _NoId() : base(0) { }
    }

    [Serializable]
    public class Id : Customer
    {
      internal readonly ushort item;

      internal Id(ushort item) : base(1) => this.item = item;

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public ushort Item => this.item;

      internal override object[] Fields => new object[] { this._tag, this.item };
    }

    [Serializable]
    public class NameAndId : Customer
    {
      internal readonly ushort item1;
      /// <summary>
      /// The string is stored without a null or empty check.
      /// </summary>
      internal readonly string item2;

      internal NameAndId(ushort item1, string item2) : base(2)
      {
        this.item1 = item1;
        this.item2 = item2;
      }

      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public ushort Item1 => this.item1;

      [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
      public string Item2 => this.item2;

      internal override object[] Fields => new object[] { this._tag, this.item1, this.item2 };
    }
  }

  /// <summary>Contact data read from a licence file.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class SoftwareFileInfo : StructuralValue<SoftwareFileInfo>
  {
    /// <summary>
    /// All four strings are stored as given, and any of them may be null.
    /// </summary>
    internal readonly string userField;
    internal readonly string emailField;
    internal readonly string phoneField;
    internal readonly string invoiceField;

    public SoftwareFileInfo(string user, string email, string phone, string invoice)
    {
      this.userField = user;
      this.emailField = email;
      this.phoneField = phone;
      this.invoiceField = invoice;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string user => this.userField;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string email => this.emailField;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string phone => this.phoneField;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public string invoice => this.invoiceField;

    internal override object[] Fields => new object[] { this.userField, this.emailField, this.phoneField, this.invoiceField };
  }
}

namespace TalteNix.Licensing
{
  /// <summary>
  /// A licence from one provider, or merged from several: source, per-product seats, type,
  /// lifetime, maintenance date, customer and options.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class License : StructuralValue<License>
  {
    internal readonly ProviderSource maField;
    /// <summary>
    /// mb pairs each TalteNixProduct with a ushort, so each entry tops out at 65535. Nothing here
    /// stops a product from appearing more than once.
    /// </summary>
    internal readonly FSharpList<Tuple<TalteNixProduct, ushort>> mbField;
    internal readonly LicenseType mcField;
    internal readonly Lifetime mdField;
    internal readonly DateTime meField;
    internal readonly Customer mfField;
    internal readonly FSharpList<LicenseOptionType> mgField;

    /// <summary>
    /// No argument is checked. A null list, lifetime or customer is stored as given.
    /// </summary>
    public License(ProviderSource ma, FSharpList<Tuple<TalteNixProduct, ushort>> mb, LicenseType mc, Lifetime md, DateTime me, Customer mf, FSharpList<LicenseOptionType> mg)
    {
      this.maField = ma;
      this.mbField = mb;
      this.mcField = mc;
      this.mdField = md;
      this.meField = me;
      this.mfField = mf;
      this.mgField = mg;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public ProviderSource ma => this.maField;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpList<Tuple<TalteNixProduct, ushort>> mb => this.mbField;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public LicenseType mc => this.mcField;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public Lifetime md => this.mdField;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public DateTime me => this.meField;

    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public Customer mf => this.mfField;

    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public FSharpList<LicenseOptionType> mg => this.mgField;

    /// <summary>
    /// Fields follow Field indices 0 to 6. When adding one, keep the constructor parameters, the
    /// properties and this array in the same order.
    /// </summary>
    internal override object[] Fields => new object[] { this.maField, this.mbField, this.mcField, this.mdField, this.meField, this.mfField, this.mgField };
  }

  /// <summary>Why a provider gave no licence.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class LicenseReadError : StructuralValue<LicenseReadError>
  {
    /// <summary>
    /// Tags 0 to 3 are DongleError, NoProviderFound, DongleSharingAttempted and SoftwareFileError.
    /// Only NoProviderFound has an Is helper; the others are told apart by Tag or by type.
    /// </summary>
    internal readonly int _tag;

    internal LicenseReadError(int tag) => this._tag = tag;

    public int Tag => this._tag;

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static LicenseReadError NewDongleError(DongleInfo item1, string item2) => new DongleError(item1, item2);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static LicenseReadError NewNoProviderFound(string item) => new NoProviderFound(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static LicenseReadError NewDongleSharingAttempted(DongleInfo item) => new DongleSharingAttempted(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static LicenseReadError NewSoftwareFileError(string item) => new SoftwareFileError(item);

    public bool IsNoProviderFound => this._tag == 1;

    [Serializable]
    public class DongleError : LicenseReadError
    {
      internal readonly DongleInfo item1;
      internal readonly string item2;

      internal DongleError(DongleInfo item1, string item2) : base(0)
      {
        this.item1 = item1;
        this.item2 = item2;
      }

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public DongleInfo Item1 => this.item1;

      [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
      public string Item2 => this.item2;

      internal override object[] Fields => new object[] { this._tag, this.item1, this.item2 };
    }

    [Serializable]
    public class NoProviderFound : LicenseReadError
    {
      internal readonly string item;

      internal NoProviderFound(string item) : base(1) => this.item = item;

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public string Item => this.item;

      internal override object[] Fields => new object[] { this._tag, this.item };
    }

    [Serializable]
    public class DongleSharingAttempted : LicenseReadError
    {
      internal readonly DongleInfo item;

      internal DongleSharingAttempted(DongleInfo item) : base(2) => this.item = item;

      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public DongleInfo Item => this.item;

      internal override object[] Fields => new object[] { this._tag, this.item };
    }

    [Serializable]
    public class SoftwareFileError : LicenseReadError
    {
      internal readonly string item;

      internal SoftwareFileError(string item) : base(3) => this.item = item;

      [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
      public string Item => this.item;

      internal override object[] Fields => new object[] { this._tag, this.item };
    }
  }

  /// <summary>No valid licence, one provider's licence, or a licence merged from several.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class MergeResult : StructuralValue<MergeResult>
  {
    /// <summary>
    /// NoValidLicense is a singleton, while SingleProvider and Merged are fresh objects. Nothing
    /// here requires Merged's item2 to be non-empty or to contain item1.
    /// </summary>
    internal readonly int _tag;

    internal static readonly MergeResult _unique_NoValidLicense = new _NoValidLicense();

    internal MergeResult(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static MergeResult NoValidLicense { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => _unique_NoValidLicense; }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static MergeResult NewSingleProvider(License item) => new SingleProvider(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static MergeResult NewMerged(License item1, FSharpList<License> item2) => new Merged(item1, item2);

    /// <summary>
    /// Only NoValidLicense relies on this tag-only array; the other cases add their contents.
    /// </summary>
    internal override object[] Fields => new object[] { this._tag };

    [Serializable]
    internal class _NoValidLicense : MergeResult
    {
      internal _NoValidLicense() : base(0) { }
    }

    [Serializable]
    public class SingleProvider : MergeResult
    {
      internal readonly License item;

      internal SingleProvider(License item) : base(1) => this.item = item;

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public License Item => this.item;

      internal override object[] Fields => new object[] { this._tag, this.item };
    }

    [Serializable]
    public class Merged : MergeResult
    {
      internal readonly License item1;
      internal readonly FSharpList<License> item2;

      internal Merged(License item1, FSharpList<License> item2) : base(2)
      {
        this.item1 = item1;
        this.item2 = item2;
      }

      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public License Item1 => this.item1;

      [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
      public FSharpList<License> Item2 => this.item2;

      internal override object[] Fields => new object[] { this._tag, this.item1, this.item2 };
    }
  }

  /// <summary>The outcome of merging every provider's read: the result, the errors, a status code.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class LicenseMerge : StructuralValue<LicenseMerge>
  {
    /// <summary>
    /// result, errors and statusCode are not tied to one another here. Errors may accompany any
    /// result, and statusCode may be any string, null included.
    /// </summary>
    internal readonly MergeResult resultField;
    internal readonly FSharpList<LicenseReadError> errorsField;
    internal readonly string statusCodeField;

    public LicenseMerge(MergeResult result, FSharpList<LicenseReadError> errors, string statusCode)
    {
      this.resultField = result;
      this.errorsField = errors;
      this.statusCodeField = statusCode;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public MergeResult result => this.resultField;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpList<LicenseReadError> errors => this.errorsField;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string statusCode => this.statusCodeField;

    internal override object[] Fields => new object[] { this.resultField, this.errorsField, this.statusCodeField };
  }

  /// <summary>The outcome of applying a licence update: applied, or refused with the reason.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class LicenseUpdateResult : StructuralValue<LicenseUpdateResult>
  {
    /// <summary>
    /// Updated is tag 0 and Refused tag 1. Both carry a string and neither is a singleton.
    /// </summary>
    internal readonly int _tag;

    internal LicenseUpdateResult(int tag) => this._tag = tag;

    public int Tag => this._tag;

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static LicenseUpdateResult NewUpdated(string item) => new Updated(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static LicenseUpdateResult NewRefused(string item) => new Refused(item);

    [Serializable]
    public class Updated : LicenseUpdateResult
    {
      internal readonly string item;

      internal Updated(string item) : base(0) => this.item = item;

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public string Item => this.item;

      internal override object[] Fields => new object[] { this._tag, this.item };
    }

    [Serializable]
    public class Refused : LicenseUpdateResult
    {
      internal readonly string item;

      internal Refused(string item) : base(1) => this.item = item;

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public string Item => this.item;

      internal override object[] Fields => new object[] { this._tag, this.item };
    }
  }

  /// <summary>The licence type to write on a dongle, with the options of that type.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class LicenseTypeOptions : StructuralValue<LicenseTypeOptions>
  {
    /// <summary>
    /// Tags 0 to 2 follow LicenseType's order Fixed, Floating, Enterprise, but the two types are
    /// separate. Mapping one to the other by Tag holds only while both orders stay aligned.
    /// </summary>
    internal readonly int _tag;

    internal LicenseTypeOptions(int tag) => this._tag = tag;

    public int Tag => this._tag;

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static LicenseTypeOptions NewFixedOptions(bool includeCliAutomation) => new FixedOptions(includeCliAutomation);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static LicenseTypeOptions NewFloatingOptions(int evsSeats, ushort customer) => new FloatingOptions(evsSeats, customer);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static LicenseTypeOptions NewEnterpriseOptions(ushort customer, bool includePdfConverter) => new EnterpriseOptions(customer, includePdfConverter);

    [Serializable]
    public class FixedOptions : LicenseTypeOptions
    {
      internal readonly bool _includeCliAutomation;

      internal FixedOptions(bool includeCliAutomation) : base(0) => this._includeCliAutomation = includeCliAutomation;

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public bool includeCliAutomation => this._includeCliAutomation;

      internal override object[] Fields => new object[] { this._tag, this._includeCliAutomation };
    }

    [Serializable]
    public class FloatingOptions : LicenseTypeOptions
    {
      /// <summary>
      /// evsSeats is an int, unlike the ushort values in License. No range check is made here, so a
      /// negative value or one above 65535 is carried through as is.
      /// </summary>
      internal readonly int _evsSeats;
      internal readonly ushort _customer;

      internal FloatingOptions(int evsSeats, ushort customer) : base(1)
      {
        this._evsSeats = evsSeats;
        this._customer = customer;
      }

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public int evsSeats => this._evsSeats;

      [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
      public ushort customer => this._customer;

      internal override object[] Fields => new object[] { this._tag, this._evsSeats, this._customer };
    }

    [Serializable]
    public class EnterpriseOptions : LicenseTypeOptions
    {
      /// <summary>
      /// The customer here is a bare ushort, not a Customer case.
      /// </summary>
      internal readonly ushort _customer;
      internal readonly bool _includePdfConverter;

      internal EnterpriseOptions(ushort customer, bool includePdfConverter) : base(2)
      {
        this._customer = customer;
        this._includePdfConverter = includePdfConverter;
      }

      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public ushort customer => this._customer;

      [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
      public bool includePdfConverter => this._includePdfConverter;

      internal override object[] Fields => new object[] { this._tag, this._customer, this._includePdfConverter };
    }
  }

  /// <summary>The lifetime and maintenance date to write on a dongle.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class LicenseLifetime : StructuralValue<LicenseLifetime>
  {
    /// <summary>
    /// The property shares its type's name. C# reads the field's declared type as the Lifetime
    /// class and member access as this property.
    /// </summary>
    internal readonly Lifetime LifetimeField;
    /// <summary>
    /// The date is stored as given, with no check against a Temporary expiry.
    /// </summary>
    internal readonly DateTime MaintenanceDateField;

    public LicenseLifetime(Lifetime Lifetime, DateTime MaintenanceDate)
    {
      this.LifetimeField = Lifetime;
      this.MaintenanceDateField = MaintenanceDate;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public Lifetime Lifetime => this.LifetimeField;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public DateTime MaintenanceDate => this.MaintenanceDateField;

    internal override object[] Fields => new object[] { this.LifetimeField, this.MaintenanceDateField };
  }
}
