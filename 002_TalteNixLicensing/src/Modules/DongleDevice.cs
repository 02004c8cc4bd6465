using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  public static partial class Dongle
  {
    /// <summary>
    /// Opens the dongle in slot index (1-based) of a type, or takes a block given in memory as a
    /// Debug dongle; a slot with no dongle gives NoProviderFound.
    /// </summary>
    internal static FSharpResult<DongleData, LicenseReadError> initialize(int index, FSharpChoice<DongleType, Tuple<Block, DongleType>> dongleType)
    {
      if (dongleType is FSharpChoice<DongleType, Tuple<Block, DongleType>>.Choice2Of2 debug)
      {
        Block block = debug.Item.Item1;
        DongleType emulation = debug.Item.Item2;
        // One block in memory is one dongle, in the first slot only, so a scan reads it once. Its
        // serial is cell 0, where a SuperPro key keeps it.
        if (index != 1)
          return FSharpResult<DongleData, LicenseReadError>.NewError(LicenseReadError.NewNoProviderFound("Debug: Dongle not found"));
        return FSharpResult<DongleData, LicenseReadError>.NewOk(new DongleData(new DongleInfo(index, block.buffer[0], emulation), DongleBlock.NewDebug(block, emulation)));
      }
      DongleType type = ((FSharpChoice<DongleType, Tuple<Block, DongleType>>.Choice1Of2) dongleType).Item;
      return type.Tag == 1 ? KeyLokFortress.initialize(index) : Superpro.initialize(index);
    }

    internal static FSharpResult<Unit, string> verifyHardwareVersion(DongleData data)
    {
      ushort version = Dongle.readCell(data, TalteNixCell.Version);
      if (version < Dongle.MinVersionRequired)
        return FSharpResult<Unit, string>.NewError(PrintfModule.PrintFormatToStringThen<FSharpFunc<ushort, string>>(new PrintfFormat<FSharpFunc<ushort, string>, Unit, string, string, ushort>("Hardware dongle version %u is not supported.")).Invoke(version));
      return FSharpResult<Unit, string>.NewOk(null);
    }

    /// <summary>Ties the dongle to a machine: writes its id into the HardwareId cell on the key.</summary>
    internal static FSharpResult<Unit, LicenseReadError> qp(DongleData data, ushort id, Unit _unitVar)
    {
      FSharpResult<Unit, string> written = FSharpFunc<TalteNixCell, ushort>.InvokeFast(Dongle.writeCellRawFn(data), TalteNixCell.HardwareId, id);
      return ResultModule.MapError(new DongleErrorFn(data), written);
    }

    internal sealed partial class DongleErrorFn
    {
      public override LicenseReadError Invoke(string message)
      {
        return LicenseReadError.NewDongleError(this.data.ls, message);
      }
    }

    internal sealed partial class ZeroCellFn<T>
    {
      public override FSharpResult<Unit, string> Invoke(T _arg1)
      {
        return Superpro.writeCellRaw((ushort) this.s, 0, this.h);
      }
    }

    internal sealed partial class ZeroCellFolder<T>
    {
      /// <summary>Zeroes cell s only while every cell before it was zeroed.</summary>
      public override FSharpResult<Unit, string> Invoke(FSharpResult<T, string> acc, int s)
      {
        return ResultModule.Bind(Dongle.zeroCellFn<T>(this.h, s), acc);
      }
    }

    internal sealed partial class FuncAdapter
    {
      public override FSharpResult<DongleData, LicenseReadError> Invoke(DongleData data)
      {
        return this.fn(data);
      }
    }

    /// <summary>The encryption of dongle data is not in the tree: this writer refuses.</summary>
    internal sealed partial class EncryptedDataWriter<T>
    {
      public override FSharpResult<DongleData, T> Invoke(DongleData data)
      {
        throw new NotSupportedException("The dongle data encryption is not available.");
      }
    }
  }

  internal static partial class Superpro
  {
    /// <summary>
    /// Opens the SuperPro key in slot index (1-based): format the packet, initialise, contact the
    /// local driver, check for a terminal session, find the unit, read its serial and block.
    /// </summary>
    internal static FSharpResult<DongleData, LicenseReadError> initialize(int index)
    {
      Handle handle = new Handle();
      FSharpResult<Handle, string> opened = Superpro.spro("SP2: Unable to format packet", Superpro.FormatPacketCall.Instance, handle);
      opened = ResultModule.Bind(new Superpro.Initialize(Superpro.InitializeCall.Instance), opened);
      opened = ResultModule.Bind(new Superpro.SetContactServer(Superpro.SetContactServerCall.Instance), opened);
      opened = ResultModule.Bind(new Superpro.CheckTerminalService(Superpro.CheckTerminalServiceCall.Instance), opened);
      opened = ResultModule.Bind(new Superpro.FindDongleAtIndex(index), opened);
      FSharpResult<ushort, string> serial = ResultModule.Bind(Superpro.ReadSerialNumber.Instance, opened);
      return ResultModule.MapError(Superpro.ToNoProviderFound.Instance, ResultModule.Map(new Superpro.BuildDongleData(index, handle), serial));
    }

    /// <summary>Finds the first unit, then moves on index - 1 times.</summary>
    internal static FSharpResult<Handle, string> findDongle(int index, Handle handle)
    {
      FSharpResult<Handle, string> first = new Superpro.CheckDongleFound<Handle>(Superpro.FindFirstUnitCall.Instance).Invoke(handle);
      return SeqModule.Fold(Superpro.findNextUnitStep<Handle, int>(), first, Enumerable.Range(2, Math.Max(index - 1, 0)));
    }

    internal static FSharpResult<Unit, string> writeCellRaw(ushort cell, ushort value, Handle handle)
    {
      return ResultModule.Map(Superpro.IgnoreHandle.Instance, Superpro.spro("SP7: Unable to write to dongle", new Superpro.WriteCellCall(cell, value), handle));
    }

    /// <summary>The short lifetime number of a date: the one encoding of it in this module.</summary>
    internal static ushort getLifetimeNumber701(DateTime date)
    {
      return Superpro.getLifetimeNumber(date);
    }

    /// <summary>
    /// The inverse of getLifetimeNumber; its second argument (callers pass 1) is not shown in the
    /// tree and is not used.
    /// </summary>
    internal static DateTime lifeTimeNumberToDate(ushort number, int _arg2)
    {
      return LegacyDateHandling.referenceTime.AddSeconds(((long) number + 50000L) * 10000L);
    }

    /// <summary>
    /// The access-code byte that RNBOsproWrite takes is not in the tree: the write refuses before
    /// it reaches the key.
    /// </summary>
    internal sealed partial class WriteCellCall
    {
      public override ushort Invoke(byte[] p)
      {
        throw new NotSupportedException("The SuperPro write access code is not available.");
      }
    }

    internal sealed partial class WriteDirtyCellFolder<TState>
    {
      public override FSharpResult<Unit, string> Invoke(int i, FSharpResult<TState, string> acc, ushort v)
      {
        return ResultModule.Bind(Superpro.writeDirtyCell<TState>(this.handle, this.cellsToWrite, i, v), acc);
      }
    }
  }
}
