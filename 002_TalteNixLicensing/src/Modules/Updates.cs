using System;
using System.IO;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  public static partial class LicenseReading
  {
    /// <summary>
    /// The key that update texts are encrypted and signed with is not in the tree: every text is
    /// refused.
    /// </summary>
    internal static FSharpResult<byte[], string> decrypt(string text)
    {
      return FSharpResult<byte[], string>.NewError("TalteNix license update data could not be verified: the update key is not available.");
    }

    /// <summary>Parses decrypted update bytes; bytes that end early throw.</summary>
    internal static FSharpResult<LicenseUpdate, string> read(byte[] decrypted)
    {
      using (BinaryReader reader = new BinaryReader(new MemoryStream(decrypted)))
        return FSharpResult<LicenseUpdate, string>.NewOk(LicenseReading.UpdateParser.Instance.Invoke(reader));
    }
  }

  public static partial class ProcessUpdates
  {
    internal static FSharpResult<T, string> checkExpiration<T>(T update, DateTime expiration)
    {
      if (DateTime.Compare(DateTime.UtcNow, expiration) > 0)
        return FSharpResult<T, string>.NewError("TalteNix license update file has expired and cannot be applied.");
      return FSharpResult<T, string>.NewOk(update);
    }

    /// <summary>
    /// Puts the new maintenance date on the listed dongles (KeyLok serials from 3000 up, SuperPro
    /// below) and reports each dongle's outcome, one line each.
    /// </summary>
    internal static FSharpResult<string, T> applyMaintenanceUpdate<T>(MaintenanceInfo update)
    {
      ushort[] keyLokSerials = ArrayModule.Filter(Dongle.HighSerialFilter.Instance, update.serialNumbers);
      ushort[] superProSerials = ArrayModule.Filter(FuncConvert.FromFunc<ushort, bool>(sn => !Dongle.HighSerialFilter.Instance.Invoke(sn)), update.serialNumbers);
      FSharpList<FSharpResult<ushort, Tuple<ushort, string>>> outcomes = ListModule.Append(
        Dongle.applyMaintenance(FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice1Of2(DongleType.KeyLok), update.maintenanceDate, keyLokSerials),
        Dongle.applyMaintenance(FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice1Of2(DongleType.SuperPro), update.maintenanceDate, superProSerials));
      StringBuilder message = new StringBuilder();
      foreach (FSharpResult<ushort, Tuple<ushort, string>> outcome in outcomes)
      {
        if (outcome.IsOk)
          message.AppendLine(PrintfModule.PrintFormatToStringThen<FSharpFunc<ushort, string>>(new PrintfFormat<FSharpFunc<ushort, string>, Unit, string, string, ushort>("Dongle %u: maintenance date updated.")).Invoke(outcome.ResultValue));
        else
          message.AppendLine(FSharpFunc<ushort, string>.InvokeFast(PrintfModule.PrintFormatToStringThen<FSharpFunc<ushort, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<ushort, FSharpFunc<string, string>>, Unit, string, string, Tuple<ushort, string>>("Dongle %u: %s")), outcome.ErrorValue.Item1, outcome.ErrorValue.Item2));
      }
      return FSharpResult<string, T>.NewOk(message.ToString().TrimEnd());
    }
  }

  public static partial class LicenseWriting
  {
    /// <summary>
    /// A permanent lifetime is the permanent pair in the lifetime cells; a temporary one leaves them
    /// zero and writes the expiry date; NotLicensed writes nothing.
    /// </summary>
    internal static void writeLifetime(DongleData data, LicenseLifetime lifetime)
    {
      switch (lifetime.Lifetime)
      {
        case Lifetime.Temporary temporary:
          Dongle.writeDate(data, TalteNixCell.TempDeathDate, temporary._expires);
          break;
        case Lifetime permanent when permanent.IsPermanent:
          Dongle.writeCellAt(data, Dongle.getMap(data, TalteNixCell.LifetimeA), (ushort) 7921);
          Dongle.writeCellAt(data, Dongle.getMap(data, TalteNixCell.LifetimeB), (ushort) 7);
          break;
      }
    }
  }
}
