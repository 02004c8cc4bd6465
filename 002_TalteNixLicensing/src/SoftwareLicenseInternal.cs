/*
 * Turns a license object's fields into the program's License value, reporting most failures as an
 * F# Result error rather than an exception. readLicenseFile drives the chain: it parses the
 * Maintenance date, then picks the license type, then checks the hardware lock and expiration and
 * collects contact fields, and LicenseBuilder finally assembles the License. Each step is a small
 * function object that captures the license and the values found so far and is passed to
 * Result.bind, so the first Error skips every later step. readGeneric, readStringWithDefault, the
 * maintenance date, the customer and the license type all start from readString.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Globalization;
using IntelliLockLicense = IntelliLock.Licensing.License;

namespace TalteNix.Licensing
{
  internal static partial class SoftwareLicenseInternal
  {
    /// <summary>
    /// Reads the raw string for key and, only if that succeeds, runs parseFunc on it. A readString
    /// error passes through unchanged, and a None from parseFunc becomes an Error naming the key.
    /// </summary>
    internal static FSharpResult<T, string> readGeneric<T>(
      IntelliLockLicense lic,
      FSharpFunc<string, FSharpOption<T>> parseFunc,
      string key)
    {
      return ResultModule.Bind<string, T, string>((FSharpFunc<string, FSharpResult<T, string>>) new SoftwareLicenseInternal.ParseValue<T>(parseFunc, key), SoftwareLicenseInternal.readString(lic, key));
    }

    internal static FSharpFunc<string, FSharpResult<ushort, string>> readUShort(
      IntelliLockLicense lic)
    {
      return (FSharpFunc<string, FSharpResult<ushort, string>>) new SoftwareLicenseInternal.UShortReader(lic);
    }

    internal static FSharpFunc<string, FSharpResult<int, string>> readInt(IntelliLockLicense lic)
    {
      return (FSharpFunc<string, FSharpResult<int, string>>) new SoftwareLicenseInternal.IntReader(lic);
    }

    internal static FSharpFunc<string, FSharpResult<bool, string>> readBool(IntelliLockLicense lic)
    {
      return (FSharpFunc<string, FSharpResult<bool, string>>) new SoftwareLicenseInternal.BoolReader(lic);
    }

    /// <summary>
    /// Collapses the Result to a plain flag: a missing or unparseable value reads as false, the
    /// same as an explicit false.
    /// </summary>
    internal static bool readBoolValue(IntelliLockLicense lic, string key)
    {
      FSharpResult<bool, string> fsharpResult = SoftwareLicenseInternal.readBool(lic).Invoke(key);
      // Tag 0 is the Ok case of FSharpResult, so ResultValue is read only when a value exists.
      return fsharpResult.Tag == 0 && fsharpResult.ResultValue;
    }

    /// <summary>
    /// Any readString error, whatever its message, is replaced by defaultVal, so callers cannot
    /// tell a missing key from a failed read.
    /// </summary>
    internal static string readStringWithDefault(IntelliLockLicense lic, string defaultVal, string key)
    {
      FSharpResult<string, string> fsharpResult = SoftwareLicenseInternal.readString(lic, key);
      return fsharpResult.Tag != 0 ? defaultVal : fsharpResult.ResultValue;
    }

    internal static FSharpResult<DateTime, string> getLicenseMaintenanceDate(
      IntelliLockLicense softwareLic)
    {
      // MaintenanceDateParser runs only when the Maintenance key was read, so a missing key keeps
      // readString's own error message.
      return ResultModule.Bind<string, DateTime, string>(SoftwareLicenseInternal.MaintenanceDateParser.Instance, SoftwareLicenseInternal.readString(softwareLic, "Maintenance"));
    }

    /// <summary>
    /// Derives a numeric customer id from the Company text, and falls back to Customer.NoId when
    /// the key is absent or holds only whitespace.
    /// </summary>
    internal static Customer getCustomer(IntelliLockLicense licFile)
    {
      FSharpResult<string, string> fsharpResult = SoftwareLicenseInternal.readString(licFile, "Company");
      if (fsharpResult.Tag == 1)
        return Customer.NoId;
      string input = fsharpResult.ResultValue;
      if (string.IsNullOrWhiteSpace(input))
        return Customer.NoId;
      string str = Crypto.computePassword(true, input);
      // ParseUInt32 throws on text that is not an unsigned number, and the checked cast throws
      // OverflowException for values above 65535, so these cases escape as exceptions rather than
      // as Customer.NoId.
      return Customer.NewNameAndId(checked ((ushort) LanguagePrimitives.ParseUInt32(str)), input);
    }

    internal static FSharpResult<LicenseType, LicenseReadError> getLicenseType(
      IntelliLockLicense licFile,
      DateTime maintenance)
    {
      // A missing EvsLicenseType key is treated as "Floating", so only an unrecognised name
      // produces an error.
      FSharpResult<string, string> fsharpResult = SoftwareLicenseInternal.readString(licFile, "EvsLicenseType");
      string str;
      if (fsharpResult.Tag == 1)
      {
        str = "Floating";
      }
      else
      {
        string resultValue = fsharpResult.ResultValue;
        str = resultValue;
      }
      string licenseTypeName = str;
      SoftwareLicenseInternal.LicenseTypeError toReadError = SoftwareLicenseInternal.LicenseTypeError.Instance;
      string msg;
      FSharpResult<LicenseType, string> fsharpResult1;
      // The comparisons are ordinal and case-sensitive, so "fixed" or "FLOATING" fall through to
      // the unknown-type error.
      if (!string.Equals(licenseTypeName, "Fixed"))
      {
        if (!string.Equals(licenseTypeName, "Floating"))
        {
          if (!string.Equals(licenseTypeName, "Enterprise"))
          {
            msg = "Unknown license type requested";
            fsharpResult1 = FSharpResult<LicenseType, string>.NewError(msg);
          }
          else
          {
            // Only the date part of the current UTC time is kept, so a maintenance date equal to
            // today still counts as valid; one day earlier is rejected.
            DateTime dateTime = DateTime.UtcNow;
            dateTime = dateTime.Date;
            // DateTime.Compare looks only at ticks, so the Local kind given by
            // MaintenanceDateParser does not affect this comparison.
            if (DateTime.Compare(maintenance, dateTime) >= 0)
            {
              fsharpResult1 = FSharpResult<LicenseType, string>.NewOk(LicenseType.Enterprise);
            }
            else
            {
              fsharpResult1 = FSharpResult<LicenseType, string>.NewError("Maintenance date of Enterprise License expired");
            }
          }
        }
        else
        {
          fsharpResult1 = FSharpResult<LicenseType, string>.NewOk(LicenseType.Floating);
        }
      }
      else
      {
        fsharpResult1 = FSharpResult<LicenseType, string>.NewOk(LicenseType.Fixed);
      }
      // Both error messages from this method are wrapped as SoftwareFileError, keeping the return
      // type in line with the other steps of readLicenseFile.
      return ResultModule.MapError<string, LicenseReadError, LicenseType>((FSharpFunc<string, LicenseReadError>) toReadError, fsharpResult1);
    }

    /// <summary>
    /// The license type name itself is used as the key, so the seat count is stored under the name
    /// of the type. A read error gives 0 seats.
    /// </summary>
    internal static ushort readSeatCount(IntelliLockLicense softwareLic, string licenseType)
    {
      FSharpResult<int, string> fsharpResult = SoftwareLicenseInternal.readInt(softwareLic).Invoke(licenseType);
      int num;
      if (fsharpResult.Tag == 1)
      {
        num = 0;
      }
      else
      {
        int resultValue = fsharpResult.ResultValue;
        num = resultValue;
      }
      // The unchecked cast keeps only the low 16 bits: 70000 becomes 4464.
      return (ushort) num;
    }

    internal static FSharpResult<SoftwareFileInfo, LicenseReadError> createLicenseData(
      IntelliLockLicense licFile)
    {
      // DateTime.Today is midnight, so the span is measured from the start of today.
      TimeSpan timeSpan = licFile.ExpirationDate - DateTime.Today;
      // Rounding up counts any part of a day as a whole day. An expiration at noon today gives
      // 0.5, rounded to 1, which passes; an expiration at midnight today gives 0 and is rejected.
      int daysLeft = (int) Math.Ceiling(timeSpan.TotalDays);
      // The license is rejected whenever the hardware lock is off, whatever its expiration. The
      // days check applies only when expiration is enabled.
      if (!licFile.HardwareLock_Enabled || (licFile.ExpirationDate_Enabled && daysLeft <= 0))
        return FSharpResult<SoftwareFileInfo, LicenseReadError>.NewError(LicenseReadError.NewSoftwareFileError(PrintfModule.PrintFormatToStringThen<FSharpFunc<DateTime, string>>(new PrintfFormat<FSharpFunc<DateTime, string>, Unit, string, string, DateTime>("License Expired on %A")).Invoke(licFile.ExpirationDate)));
      // The reader takes the default first, so fixing it at "" gives inpC, a one-argument reader
      // used for the fields that have no particular fallback.
      FSharpFunc<string, FSharpFunc<string, string>> readWithDefault = (FSharpFunc<string, FSharpFunc<string, string>>) new SoftwareLicenseInternal.StringWithDefaultReader(licFile);
      FSharpFunc<string, string> inpC = readWithDefault.Invoke("");
      // UserName falls back to "User"; Email, Phone and Invoice fall back to an empty string.
      return FSharpResult<SoftwareFileInfo, LicenseReadError>.NewOk(new SoftwareFileInfo(FSharpFunc<string, string>.InvokeFast<string>(readWithDefault, inpC.Invoke("UserName"), "User"), inpC.Invoke("Email"), inpC.Invoke("Phone"), inpC.Invoke("Invoice")));
    }

    /// <summary>
    /// Order of checks: maintenance date parse, then license type (for Enterprise, against the
    /// maintenance date), then hardware lock and expiration, then assembly. Only the first failure
    /// among these is reported.
    /// </summary>
    internal static FSharpResult<TalteNix.Licensing.License, LicenseReadError> readLicenseFile(
      IntelliLockLicense softwareLic)
    {
      return ResultModule.Bind<DateTime, TalteNix.Licensing.License, LicenseReadError>((FSharpFunc<DateTime, FSharpResult<TalteNix.Licensing.License, LicenseReadError>>) new SoftwareLicenseInternal.LicenseTypeBinder(softwareLic), ResultModule.MapError<string, LicenseReadError, DateTime>(SoftwareLicenseInternal.MaintenanceDateError.Instance, SoftwareLicenseInternal.getLicenseMaintenanceDate(softwareLic)));
    }

    /// <summary>
    /// Supplies the parser as the second argument to the "Could not cast" message formatter once
    /// the key has been applied.
    /// </summary>
    [Serializable]
    internal sealed class FormatParser<T> : FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string> format;

      [DebuggerNonUserCode]
      internal FormatParser(FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string> format)
      {
        this.format = format;
      }

      public override string Invoke(FSharpFunc<string, FSharpOption<T>> parser)
      {
        return this.format.Invoke(parser);
      }
    }

    /// <summary>
    /// Applies the key to the message formatter and wraps the rest in FormatParser, so key and
    /// parser can be given one at a time.
    /// </summary>
    [Serializable]
    internal sealed class FormatKey<T> : FSharpFunc<string, FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>> format;

      [DebuggerNonUserCode]
      internal FormatKey(
        FSharpFunc<string, FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>> format)
      {
        this.format = format;
      }

      public override FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string> Invoke(
        string key)
      {
        FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string> fsharpFunc = this.format.Invoke(key);
        return (FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>) new SoftwareLicenseInternal.FormatParser<T>(fsharpFunc);
      }
    }

    /// <summary>
    /// Applies parseFunc to a raw string, capturing the key so a None can be reported with it.
    /// </summary>
    [Serializable]
    internal sealed class ParseValue<T> : FSharpFunc<string, FSharpResult<T, string>>
    {
      public FSharpFunc<string, FSharpOption<T>> parseFunc;
      public string key;

      [DebuggerNonUserCode]
      internal ParseValue(FSharpFunc<string, FSharpOption<T>> parseFunc, string key)
      {
        this.parseFunc = parseFunc;
        this.key = key;
      }

      public override FSharpResult<T, string> Invoke(string s)
      {
        FSharpOption<T> option = this.parseFunc.Invoke(s);
        // The error message is formatted on every call, even when parsing succeeds, because
        // Result.ofOption takes the error value up front.
        FSharpFunc<string, FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>> fsharpFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>>, Unit, string, string, Tuple<string, FSharpFunc<string, FSharpOption<T>>>>("Could not cast value of key %s with %A"));
        return Result.ofOption<string, T>(FSharpFunc<string, FSharpFunc<string, FSharpOption<T>>>.InvokeFast<string>((FSharpFunc<string, FSharpFunc<FSharpFunc<string, FSharpOption<T>>, string>>) new SoftwareLicenseInternal.FormatKey<T>(fsharpFunc), this.key, this.parseFunc), option);
      }
    }

    [Serializable]
    internal sealed partial class UShortReader : FSharpFunc<string, FSharpResult<ushort, string>>
    {
      public IntelliLockLicense lic;

      [DebuggerNonUserCode]
      internal UShortReader(IntelliLockLicense lic) => this.lic = lic;
    }

    [Serializable]
    internal sealed partial class IntReader : FSharpFunc<string, FSharpResult<int, string>>
    {
      public IntelliLockLicense lic;

      [DebuggerNonUserCode]
      internal IntReader(IntelliLockLicense lic) => this.lic = lic;
    }

    [Serializable]
    internal sealed partial class BoolReader : FSharpFunc<string, FSharpResult<bool, string>>
    {
      public IntelliLockLicense lic;

      [DebuggerNonUserCode]
      internal BoolReader(IntelliLockLicense lic) => this.lic = lic;
    }

    [Serializable]
    internal sealed class MaintenanceDateParser : FSharpFunc<string, FSharpResult<DateTime, string>>
    {
      /// <summary>
      /// The parser holds no state, so one shared instance serves every call.
      /// </summary>
      internal static readonly SoftwareLicenseInternal.MaintenanceDateParser Instance = new SoftwareLicenseInternal.MaintenanceDateParser();

      [DebuggerNonUserCode]
      internal MaintenanceDateParser()
      {
      }

      public override FSharpResult<DateTime, string> Invoke(string dateString)
      {
        DateTime dt;
        // The invariant culture makes parsing independent of the machine's regional settings.
        // AssumeLocal marks a date with no zone information as local time.
        return DateTime.TryParse(dateString, (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt) ? FSharpResult<DateTime, string>.NewOk(dt) : FSharpResult<DateTime, string>.NewError("Could not parse maintenance date from file");
      }
    }

    /// <summary>
    /// Wraps a license type message as SoftwareFileError. Used by getLicenseType through MapError.
    /// </summary>
    [Serializable]
    internal sealed class LicenseTypeError : FSharpFunc<string, LicenseReadError>
    {
      internal static readonly SoftwareLicenseInternal.LicenseTypeError Instance = new SoftwareLicenseInternal.LicenseTypeError();

      [DebuggerNonUserCode]
      internal LicenseTypeError()
      {
      }

      public override LicenseReadError Invoke(string message)
      {
        return LicenseReadError.NewSoftwareFileError(message);
      }
    }

    /// <summary>
    /// Two-argument form of readStringWithDefault with the license captured. Its base type also
    /// accepts calls one argument at a time, which createLicenseData relies on.
    /// </summary>
    [Serializable]
    internal sealed class StringWithDefaultReader : OptimizedClosures.FSharpFunc<string, string, string>
    {
      public IntelliLockLicense licFile;

      [DebuggerNonUserCode]
      internal StringWithDefaultReader(IntelliLockLicense licFile) => this.licFile = licFile;

      public override string Invoke(string defaultVal, string key)
      {
        return SoftwareLicenseInternal.readStringWithDefault(this.licFile, defaultVal, key);
      }
    }

    /// <summary>
    /// Final step of readLicenseFile, reached only when the maintenance date, license type and file
    /// data were all read.
    /// </summary>
    [Serializable]
    internal sealed class LicenseBuilder : FSharpFunc<SoftwareFileInfo, FSharpResult<TalteNix.Licensing.License, LicenseReadError>>
    {
      public IntelliLockLicense softwareLic;
      public DateTime maintenance;
      public LicenseType licenseType;

      [DebuggerNonUserCode]
      internal LicenseBuilder(IntelliLockLicense softwareLic, DateTime maintenance, LicenseType licenseType)
      {
        this.softwareLic = softwareLic;
        this.maintenance = maintenance;
        this.licenseType = licenseType;
      }

      public override FSharpResult<TalteNix.Licensing.License, LicenseReadError> Invoke(
        SoftwareFileInfo licenseData)
      {
        // The lifetime is computed once and used both for the seat count and for the License
        // itself.
        Lifetime lifetime = SoftwareLicenseInternal.getLifetime(this.softwareLic);
        return FSharpResult<TalteNix.Licensing.License, LicenseReadError>.NewOk(new TalteNix.Licensing.License(ProviderSource.NewSoftwareFile(licenseData), SoftwareLicenseInternal.getLicenseSeats(lifetime, this.softwareLic), this.licenseType, lifetime, this.maintenance, SoftwareLicenseInternal.getCustomer(this.softwareLic), SoftwareLicenseInternal.getOptions(this.softwareLic)));
      }
    }

    /// <summary>
    /// Third step: given the license type, checks the hardware lock and expiration through
    /// createLicenseData and passes the data on to LicenseBuilder.
    /// </summary>
    [Serializable]
    internal sealed class LicenseDataBinder : FSharpFunc<LicenseType, FSharpResult<TalteNix.Licensing.License, LicenseReadError>>
    {
      public IntelliLockLicense softwareLic;
      public DateTime maintenance;

      [DebuggerNonUserCode]
      internal LicenseDataBinder(IntelliLockLicense softwareLic, DateTime maintenance)
      {
        this.softwareLic = softwareLic;
        this.maintenance = maintenance;
      }

      public override FSharpResult<TalteNix.Licensing.License, LicenseReadError> Invoke(
        LicenseType licenseType)
      {
        return ResultModule.Bind<SoftwareFileInfo, TalteNix.Licensing.License, LicenseReadError>((FSharpFunc<SoftwareFileInfo, FSharpResult<TalteNix.Licensing.License, LicenseReadError>>) new SoftwareLicenseInternal.LicenseBuilder(this.softwareLic, this.maintenance, licenseType), SoftwareLicenseInternal.createLicenseData(this.softwareLic));
      }
    }

    /// <summary>
    /// Second step: given the parsed maintenance date, decides the license type and passes it on to
    /// LicenseDataBinder.
    /// </summary>
    [Serializable]
    internal sealed class LicenseTypeBinder : FSharpFunc<DateTime, FSharpResult<TalteNix.Licensing.License, LicenseReadError>>
    {
      public IntelliLockLicense softwareLic;

      [DebuggerNonUserCode]
      internal LicenseTypeBinder(IntelliLockLicense softwareLic) => this.softwareLic = softwareLic;

      public override FSharpResult<TalteNix.Licensing.License, LicenseReadError> Invoke(
        DateTime maintenance)
      {
        return ResultModule.Bind<LicenseType, TalteNix.Licensing.License, LicenseReadError>((FSharpFunc<LicenseType, FSharpResult<TalteNix.Licensing.License, LicenseReadError>>) new SoftwareLicenseInternal.LicenseDataBinder(this.softwareLic, maintenance), SoftwareLicenseInternal.getLicenseType(this.softwareLic, maintenance));
      }
    }

    /// <summary>
    /// Wraps a maintenance date message as SoftwareFileError. It behaves exactly like
    /// LicenseTypeError but is a separate instance used only by readLicenseFile.
    /// </summary>
    [Serializable]
    internal sealed class MaintenanceDateError : FSharpFunc<string, LicenseReadError>
    {
      internal static readonly SoftwareLicenseInternal.MaintenanceDateError Instance = new SoftwareLicenseInternal.MaintenanceDateError();

      [DebuggerNonUserCode]
      internal MaintenanceDateError()
      {
      }

      public override LicenseReadError Invoke(string message)
      {
        return LicenseReadError.NewSoftwareFileError(message);
      }
    }
  }
}
