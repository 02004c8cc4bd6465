/*
 * Writes license cells to a dongle or clears it. Both public entry points give
 * Dongle.applyToDongleBySerial the dongle type, the serial and a function object that acts on the
 * DongleData. For a full license that function first builds the whole block in memory: it clears
 * the block, writes the key constants, version and last-read date, then the cells for the license
 * type, and only then flushes. A failed flush becomes a DongleError tied to the input's ls.
 * Clearing goes through Dongle.zeroOutRaw instead, and its string error is mapped to the same
 * error type.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TalteNix.Licensing
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class LicenseWriting
  {
    /// <summary>
    /// Each cell write looks up the cell's map entry with getMap and then writes a 16-bit value
    /// there. The lr.Tag value that chooses the version word is the same one that later decides
    /// whether a superpro* call is made.
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1, 1})]
    internal static DongleData writeFullLicenseToBlockInternal(LicenseLifetime lifetime, LicenseTypeOptions licenseOptions, DongleData dongleData)
    {
      // All later writes go to the block returned here, which starts cleared, so no cell from an
      // earlier license is left behind.
      DongleData zeroOutBlock = Dongle.zeroOutBlock(dongleData);
      Dongle.writeKeyConstants(zeroOutBlock);
      var reader = zeroOutBlock.ls.lr;
      ushort num;
      // Tag 0 writes version 701; any other tag writes 700.
      if (reader.Tag == 0)
        num = (ushort) 701;
      else
        num = (ushort) 700;
      ushort v = num;
      DongleData busyInput1 = zeroOutBlock;
      var fromMap = Dongle.getMap(zeroOutBlock, TalteNixCell.Version);
      int num1 = (int) v;
      Dongle.writeCellAt(busyInput1, fromMap, (ushort) num1);
      DongleData dongleData1 = zeroOutBlock;
      DateTime utcNow = DateTime.UtcNow;
      // The last-read date is set to the current UTC time when the license is written, not taken
      // from the lifetime.
      Dongle.writeDate(dongleData1, TalteNixCell.LastReadDate, utcNow);
      LicenseTypeOptions licenseTypeOptions = licenseOptions;
      // Floating and Enterprise are tested by type, and anything else is taken as Fixed and cast
      // to FixedOptions.
      if (!(licenseTypeOptions is LicenseTypeOptions.FloatingOptions))
      {
        if (!(licenseTypeOptions is LicenseTypeOptions.EnterpriseOptions))
        {
          LicenseTypeOptions.FixedOptions fixedOptions = (LicenseTypeOptions.FixedOptions) licenseOptions;
          bool reflectedCliAutomationInput = fixedOptions._includeCliAutomation;
          DongleData busyInput2 = zeroOutBlock;
          var fromMap2 = Dongle.getMap(zeroOutBlock, TalteNixCell.LicenseTypeA);
          Dongle.writeCellAt(busyInput2, fromMap2, (ushort) 3283);
          DongleData busyInput3 = zeroOutBlock;
          var fromMap3 = Dongle.getMap(zeroOutBlock, TalteNixCell.LicenseTypeB);
          Dongle.writeCellAt(busyInput3, fromMap3, (ushort) 12337);
          // Fixed and Floating write their lifetime through writeLifetime, while Enterprise writes
          // constant LifetimeA and LifetimeB cells instead.
          LicenseWriting.writeLifetime(zeroOutBlock, lifetime);
          DongleData busyInput4 = zeroOutBlock;
          var fromMap4 = Dongle.getMap(zeroOutBlock, TalteNixCell.CLIAutomation);
          int cliAutomationValue;
          // The CLI automation cell holds a set constant when the option is on and 0 when it is
          // off.
          if (reflectedCliAutomationInput)
            cliAutomationValue = 29843;
          else
            cliAutomationValue = 0;
          Dongle.writeCellAt(busyInput4, fromMap4, (ushort) cliAutomationValue);
          Dongle.writeDate(zeroOutBlock, TalteNixCell.MaintenanceDate, lifetime.MaintenanceDate);
          // The extra bitmask is written only for tag 0 dongles, after all the shared cells.
          if (zeroOutBlock.ls.lr.Tag == 0)
            Dongle.superproWriteFixedBitmask(zeroOutBlock);
        }
        else
        {
          LicenseTypeOptions.EnterpriseOptions enterpriseOptions = (LicenseTypeOptions.EnterpriseOptions) licenseOptions;
          bool reflectedPdfCreatorInput = enterpriseOptions._includePdfConverter;
          ushort customer = enterpriseOptions._customer;
          DongleData busyInput2 = zeroOutBlock;
          var fromMap2 = Dongle.getMap(zeroOutBlock, TalteNixCell.LicenseTypeA);
          Dongle.writeCellAt(busyInput2, fromMap2, (ushort) 18342);
          DongleData busyInput3 = zeroOutBlock;
          var fromMap3 = Dongle.getMap(zeroOutBlock, TalteNixCell.LicenseTypeB);
          Dongle.writeCellAt(busyInput3, fromMap3, (ushort) 51092);
          DongleData busyInput4 = zeroOutBlock;
          var fromMap4 = Dongle.getMap(zeroOutBlock, TalteNixCell.LifetimeA);
          Dongle.writeCellAt(busyInput4, fromMap4, (ushort) 7921);
          DongleData busyInput5 = zeroOutBlock;
          var fromMap5 = Dongle.getMap(zeroOutBlock, TalteNixCell.LifetimeB);
          Dongle.writeCellAt(busyInput5, fromMap5, (ushort) 7);
          DongleData busyInput6 = zeroOutBlock;
          var fromMap6 = Dongle.getMap(zeroOutBlock, TalteNixCell.CustomerIdString);
          // The customer id is written as a single 16-bit cell.
          Dongle.writeCellAt(busyInput6, fromMap6, customer);
          DongleData busyInput7 = zeroOutBlock;
          var fromMap7 = Dongle.getMap(zeroOutBlock, TalteNixCell.PdfCreator);
          int pdfCreatorValue;
          // As with CLI automation, the PDF cell holds a constant when enabled and 0 otherwise.
          if (reflectedPdfCreatorInput)
            pdfCreatorValue = 3798;
          else
            pdfCreatorValue = 0;
          Dongle.writeCellAt(busyInput7, fromMap7, (ushort) pdfCreatorValue);
          Dongle.writeDate(zeroOutBlock, TalteNixCell.MaintenanceDate, lifetime.MaintenanceDate);
          if (zeroOutBlock.ls.lr.Tag == 0)
            Dongle.superproWriteEnterpriseLastRead(zeroOutBlock);
        }
      }
      else
      {
        LicenseTypeOptions.FloatingOptions floatingOptions = (LicenseTypeOptions.FloatingOptions) licenseOptions;
        int evsSeats = floatingOptions._evsSeats;
        ushort customer = floatingOptions._customer;
        DongleData busyInput2 = zeroOutBlock;
        var fromMap2 = Dongle.getMap(zeroOutBlock, TalteNixCell.LicenseTypeA);
        Dongle.writeCellAt(busyInput2, fromMap2, (ushort) 48329);
        DongleData busyInput3 = zeroOutBlock;
        var fromMap3 = Dongle.getMap(zeroOutBlock, TalteNixCell.LicenseTypeB);
        Dongle.writeCellAt(busyInput3, fromMap3, (ushort) 3);
        DongleData busyInput4 = zeroOutBlock;
        var fromMap4 = Dongle.getMap(zeroOutBlock, TalteNixCell.FloatingLicenses);
        int num3 = evsSeats;
        // The seat count is an int in the options but is stored in a 16-bit cell.
        Dongle.writeCellAt(busyInput4, fromMap4, (ushort) num3);
        DongleData busyInput5 = zeroOutBlock;
        var fromMap5 = Dongle.getMap(zeroOutBlock, TalteNixCell.CustomerIdString);
        Dongle.writeCellAt(busyInput5, fromMap5, customer);
        LicenseWriting.writeLifetime(zeroOutBlock, lifetime);
        Dongle.writeDate(zeroOutBlock, TalteNixCell.MaintenanceDate, lifetime.MaintenanceDate);
        if (zeroOutBlock.ls.lr.Tag == 0)
          Dongle.superproWriteFloatingConstant(zeroOutBlock);
      }
      // The block is returned without a flush; writing it to the device is left to the caller, as
      // WriteAndFlush does.
      return zeroOutBlock;
    }

    [CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
    public static FSharpResult<DongleData, LicenseReadError> writeFullLicenseToDongle(DongleType dongleType, LicenseLifetime lifetime, LicenseTypeOptions options, ushort serial)
    {
      // Choice1Of2 passes only the dongle type, not a Block with a type.
      return Dongle.applyToDongleBySerial(FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice1Of2(dongleType), (FSharpFunc<DongleData, FSharpResult<DongleData, LicenseReadError>>) new LicenseWriting.WriteAndFlush(lifetime, options), serial);
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static FSharpResult<DongleData, LicenseReadError> zeroOutDongle(ushort serial, DongleType dongleType)
    {
      return Dongle.applyToDongleBySerial(FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice1Of2(dongleType), (FSharpFunc<DongleData, FSharpResult<DongleData, LicenseReadError>>) LicenseWriting.ZeroOut.Instance, serial);
    }

    /// <summary>
    /// Carries the lifetime and options into the per-dongle step that applyToDongleBySerial runs.
    /// </summary>
    [Serializable]
    internal sealed class WriteAndFlush : FSharpFunc<DongleData, FSharpResult<DongleData, LicenseReadError>>
    {
      public LicenseLifetime lifetime;
      public LicenseTypeOptions options;

      [DebuggerNonUserCode]
      internal WriteAndFlush(LicenseLifetime lifetime, LicenseTypeOptions options)
      {
        this.lifetime = lifetime;
        this.options = options;
      }

      public override FSharpResult<DongleData, LicenseReadError> Invoke(DongleData data)
      {
        DongleData data1 = LicenseWriting.writeFullLicenseToBlockInternal(this.lifetime, this.options, data);
        // The block is flushed only after every cell has been written, so nothing is sent to the
        // device for a partly built license.
        FSharpResult<Microsoft.FSharp.Core.Unit, string> fsharpResult1 = Dongle.flush(data1);
        if (fsharpResult1.IsError)
          return FSharpResult<DongleData, LicenseReadError>.NewError(LicenseReadError.NewDongleError(data.ls, fsharpResult1.ErrorValue));
        else
          return FSharpResult<DongleData, LicenseReadError>.NewOk(data1);
      }
    }

    /// <summary>
    /// Keeps the DongleData so that a plain string error can be turned into a DongleError for the
    /// same ls.
    /// </summary>
    [Serializable]
    internal sealed class ToDongleError : FSharpFunc<string, LicenseReadError>
    {
      public DongleData dongleData;

      [DebuggerNonUserCode]
      internal ToDongleError(DongleData dongleData)
      {
        this.dongleData = dongleData;
      }

      public override LicenseReadError Invoke(string s)
      {
        return LicenseReadError.NewDongleError(this.dongleData.ls, s);
      }
    }

    [Serializable]
    internal sealed class ZeroOut : FSharpFunc<DongleData, FSharpResult<DongleData, LicenseReadError>>
    {
      internal static readonly LicenseWriting.ZeroOut Instance = new LicenseWriting.ZeroOut();

      [DebuggerNonUserCode]
      internal ZeroOut()
      {
      }

      public override FSharpResult<DongleData, LicenseReadError> Invoke(DongleData dongleData)
      {
        // Only the error side is mapped; a successful zeroOutRaw result is returned unchanged.
        return ResultModule.MapError<string, LicenseReadError, DongleData>((FSharpFunc<string, LicenseReadError>) new LicenseWriting.ToDongleError(dongleData), Dongle.zeroOutRaw(dongleData));
      }
    }
  }
}
