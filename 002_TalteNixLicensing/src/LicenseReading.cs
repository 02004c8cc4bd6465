/*
 * Turns license text into a LicenseUpdate in three stages: check that the text has content,
 * decrypt it to bytes, then read those bytes; each stage returns a Result, so the first error ends
 * the chain and is returned. The binary layout is read as a sequence of 16-bit words and booleans
 * from a BinaryReader. Each reader consumes fields strictly in stream order, so the order of the
 * reads is the layout itself, and reordering any read shifts every field after it.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.IO;

namespace TalteNix.Licensing
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class LicenseReading
  {
    /// <summary>
    /// Reads the body of a full update: serial, issue date and license type, then fields that
    /// depend on the type. The dongle type is not stored; it is derived from the serial, so 3000 or
    /// above gives KeyLok and 2999 gives SuperPro. The record length varies by type and by
    /// lifetime.
    /// </summary>
    internal static LicenseUpdate readFullUpdate(BinaryReader reader, Unit _unitVar)
    {
      ushort serial = reader.ReadUInt16();
      DateTime dateTime = LegacyDateHandling.shortToDate(reader.ReadUInt16());
      DongleType dongleType = serial >= (ushort) 3000 ? DongleType.KeyLok : DongleType.SuperPro;
      LicenseTypeEnum licenseType = (LicenseTypeEnum) reader.ReadUInt16();
      switch (licenseType)
      {
        case LicenseTypeEnum.Fixed:
          // Read only to move the stream past this word; the value is not used.
          ushort reserved = reader.ReadUInt16();
          bool includeCliAutomation = reader.ReadBoolean();
          DateTime date1 = LegacyDateHandling.shortToDate(reader.ReadUInt16());
          // A Temporary lifetime is followed by one more date word for its end, and any other
          // lifetime value has no extra word, so the next record starts at a different offset in
          // each case.
          Lifetime fixedLifetime = (LifetimeType) reader.ReadUInt16() == LifetimeType.Temporary ? Lifetime.NewTemporary(LegacyDateHandling.shortToDate(reader.ReadUInt16())) : Lifetime.Permanent;
          return LicenseUpdate.NewFull(new FullUpdateInfo(dateTime, licenseType, LicenseTypeOptions.NewFixedOptions(includeCliAutomation), fixedLifetime, dongleType, date1, serial));
        case LicenseTypeEnum.Floating:
          ushort customer = reader.ReadUInt16();
          ushort evsSeats = reader.ReadUInt16();
          ushort reserved2 = reader.ReadUInt16();
          DateTime date2 = LegacyDateHandling.shortToDate(reader.ReadUInt16());
          Lifetime floatingLifetime = (LifetimeType) reader.ReadUInt16() == LifetimeType.Temporary ? Lifetime.NewTemporary(LegacyDateHandling.shortToDate(reader.ReadUInt16())) : Lifetime.Permanent;
          return LicenseUpdate.NewFull(new FullUpdateInfo(dateTime, licenseType, LicenseTypeOptions.NewFloatingOptions(evsSeats, customer), floatingLifetime, dongleType, date2, serial));
        case LicenseTypeEnum.Enterprise:
          ushort enterpriseCustomer = reader.ReadUInt16();
          bool includePdfConverter = reader.ReadBoolean();
          // Enterprise has no lifetime word in the stream and is always Permanent; the final word
          // read here is its date.
          return LicenseUpdate.NewFull(new FullUpdateInfo(dateTime, licenseType, LicenseTypeOptions.NewEnterpriseOptions(enterpriseCustomer, includePdfConverter), Lifetime.Permanent, dongleType, LegacyDateHandling.shortToDate(reader.ReadUInt16()), serial));
        default:
          // For an unknown type no further bytes are read, and the result is a NotLicensed update
          // with a DateTime.MinValue date.
          return LicenseUpdate.NewFull(new FullUpdateInfo(dateTime, licenseType, LicenseTypeOptions.NewFixedOptions(false), Lifetime.NotLicensed, dongleType, DateTime.MinValue, serial));
      }
    }

    internal static FSharpResult<string, string> validateText(string text)
    {
      // Trimming first means text made only of spaces or newlines is rejected with the same
      // message as empty text.
      if (string.IsNullOrWhiteSpace(text.Trim()))
        return FSharpResult<string, string>.NewError("Licensing text empty, please provide a license.");
      else
        return FSharpResult<string, string>.NewOk(text);
    }

    public static FSharpResult<LicenseUpdate, string> readLicense(string licenseText)
    {
      // Runs inside-out: validateText first, then decryption, then reading; Bind skips the later
      // stages once any stage returns Error.
      return ResultModule.Bind<byte[], LicenseUpdate, string>((FSharpFunc<byte[], FSharpResult<LicenseUpdate, string>>) LicenseReading.ReadDecrypted.Instance, ResultModule.Bind<string, byte[], string>((FSharpFunc<string, FSharpResult<byte[], string>>) LicenseReading.DecryptText.Instance, LicenseReading.validateText(licenseText)));
    }

    /// <summary>
    /// Singleton function object that reads one update, choosing the kind from a leading 16-bit
    /// tag.
    /// </summary>
    [Serializable]
    internal sealed class UpdateParser : FSharpFunc<BinaryReader, LicenseUpdate>
    {
      internal static readonly LicenseReading.UpdateParser Instance = new LicenseReading.UpdateParser();

      [DebuggerNonUserCode]
      internal UpdateParser()
      {
      }

      public override LicenseUpdate Invoke(BinaryReader reader)
      {
        // Tag 0 is maintenance, 1 is a full update and 2 is a software update; any other value
        // gives an empty maintenance update dated DateTime.MinValue, without reading further.
        switch (reader.ReadUInt16())
        {
          case 0:
            // A count word comes first, then that many patch ids, then the date; a count of 0
            // gives an empty array and reads the date at once.
            int length = (int) reader.ReadUInt16();
            ushort[] patchIds = new ushort[length];
            int index = 0;
            while (index < patchIds.Length)
            {
              patchIds[index] = reader.ReadUInt16();
              checked { ++index; }
            }
            return LicenseUpdate.NewMaintenance(new MaintenanceInfo(patchIds, LegacyDateHandling.shortToDate(reader.ReadUInt16())));
          case 1:
            return LicenseReading.readFullUpdate(reader, null);
          case 2:
            // The date comes before the byte blob in the stream, so it is read in its own
            // statement before the constructor call, whose arguments list the bytes first.
            DateTime softwareDate = LegacyDateHandling.shortToDate(reader.ReadUInt16());
            return LicenseUpdate.NewSoftware(new SoftwareInfo(reader.ReadBytes((int) reader.ReadUInt16()), softwareDate));
          default:
            return LicenseUpdate.NewMaintenance(new MaintenanceInfo(new ushort[0], DateTime.MinValue));
        }
      }
    }

    /// <summary>
    /// Function-object wrapper that lets read be passed to ResultModule.Bind.
    /// </summary>
    [Serializable]
    internal sealed class ReadDecrypted : FSharpFunc<byte[], FSharpResult<LicenseUpdate, string>>
    {
      internal static readonly LicenseReading.ReadDecrypted Instance = new LicenseReading.ReadDecrypted();

      [DebuggerNonUserCode]
      internal ReadDecrypted()
      {
      }

      public override FSharpResult<LicenseUpdate, string> Invoke(byte[] decryptedLicense)
      {
        return LicenseReading.read(decryptedLicense);
      }
    }

    /// <summary>
    /// Function-object wrapper that lets decrypt be passed to ResultModule.Bind.
    /// </summary>
    [Serializable]
    internal sealed class DecryptText : FSharpFunc<string, FSharpResult<byte[], string>>
    {
      internal static readonly LicenseReading.DecryptText Instance = new LicenseReading.DecryptText();

      [DebuggerNonUserCode]
      internal DecryptText()
      {
      }

      public override FSharpResult<byte[], string> Invoke(string text)
      {
        return LicenseReading.decrypt(text);
      }
    }
  }
}
