/*
 * Talks to a SuperPro dongle through the SproNative calls. Each native call takes the handle's
 * packet and returns a status word, and spro turns that status into an F# Result, so steps chain
 * with ResultModule.Bind and stop at the first error. A dongle is read cell by cell into a Block,
 * and failed reads are stored as ushort.MaxValue. Layout version 700 is upgraded to 701, which
 * stores each short lifetime-number date as separate month, day and year cells. Changes are staged
 * in the buffer with a parallel dirty-flag array, and flush writes the flagged cells back and
 * clears the flags only after the writes succeed.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

using IntelliLock.Licensing;
using Microsoft.FSharp.Collections;

namespace TalteNix.Licensing
{
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static partial class Superpro
  {
    /// <summary>
    /// spro compares every native status against this value; any other status becomes an Error.
    /// </summary>
    internal const ushort SP_SUCCESS = 0;

    internal const ushort SentinelDeveloperId = 6406;

    internal const ushort SentinelWritePassword = 23695;

    /// <summary>
    /// The version conversion writes this same number as a literal into the version cell.
    /// </summary>
    internal const ushort CurrentFormatVersion = 701;

    [Serializable]
    internal sealed class FormatSecondArgument : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> clo2;

      [DebuggerNonUserCode]
      internal FormatSecondArgument(FSharpFunc<string, string> clo2)
      {
        this.clo2 = clo2;
      }

      /// <summary>
      /// Returns the finished formatted text from the closure captured at construction.
      /// </summary>
      public override string Invoke(string arg20)
      {
        return this.clo2.Invoke(arg20);
      }
    }

    /// <summary>
    /// First stage of the curried formatter; spro drives both stages with InvokeFast to fill both
    /// %s slots of "%s: %s".
    /// </summary>
    [Serializable]
    internal sealed class FormatFirstArgument : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> clo1;

      [DebuggerNonUserCode]
      internal FormatFirstArgument(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.clo1 = clo1;
      }

      /// <summary>
      /// Applies the first argument, then wraps the partial result so the second argument is
      /// supplied later.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        return new Superpro.FormatSecondArgument(this.clo1.Invoke(arg10));
      }
    }

    /// <summary>
    /// Native step that starts enumerating attached units, passing a fixed developer id that
    /// matches SentinelDeveloperId.
    /// </summary>
    [Serializable]
    internal sealed class FindFirstUnitCall : FSharpFunc<byte[], ushort>
    {
      internal static readonly FindFirstUnitCall Instance = new FindFirstUnitCall();

      [DebuggerNonUserCode]
      internal FindFirstUnitCall()
      {
      }

      public override ushort Invoke(byte[] p)
      {
        return SproNative.RNBOsproFindFirstUnit(p, 6406);
      }

    }

    /// <summary>
    /// Native step that moves the enumeration to the next unit; it relies on packet state left by
    /// an earlier find-first call.
    /// </summary>
    [Serializable]
    internal sealed class FindNextUnitCall : FSharpFunc<byte[], ushort>
    {
      internal static readonly FindNextUnitCall Instance = new FindNextUnitCall();

      [DebuggerNonUserCode]
      internal FindNextUnitCall()
      {
      }

      public override ushort Invoke(byte[] p)
      {
        return SproNative.RNBOsproFindNextUnit(p);
      }

    }

    /// <summary>
    /// Runs a unit-search native step through spro and reports failure as "SP1: Dongle not found"
    /// with the decoded status appended.
    /// </summary>
    [Serializable]
    internal sealed class CheckDongleFound<THandle> : FSharpFunc<THandle, FSharpResult<Handle, string>>
      where THandle : Handle
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<byte[], ushort> fn;

      [DebuggerNonUserCode]
      internal CheckDongleFound(FSharpFunc<byte[], ushort> fn)
      {
        this.fn = fn;
      }

      /// <summary>
      /// Returns Ok with the same handle on success, so further steps can be bound to it.
      /// </summary>
      public override FSharpResult<Handle, string> Invoke(THandle handle)
      {
        return Superpro.spro("SP1: Dongle not found", this.fn, handle);
      }
    }

    /// <summary>
    /// Fold step that ignores the list item and advances the enumeration by one unit. Folding it
    /// over N items therefore calls find-next N times, and Bind skips every remaining call once one
    /// returns an Error.
    /// </summary>
    [Serializable]
    internal sealed class FindNextUnitStep<THandle, TItem> : OptimizedClosures.FSharpFunc<FSharpResult<THandle, string>, TItem, FSharpResult<Handle, string>>
      where THandle : Handle
    {
      internal static readonly FindNextUnitStep<THandle, TItem> Instance = new FindNextUnitStep<THandle, TItem>();

      [DebuggerNonUserCode]
      internal FindNextUnitStep()
      {
      }

      /// <summary>
      /// The previous handle result is bound rather than inspected, so an earlier error passes
      /// straight through unchanged.
      /// </summary>
      public override FSharpResult<Handle, string> Invoke(FSharpResult<THandle, string> handle, TItem _arg1)
      {
        FSharpFunc<byte[], ushort> fn = Superpro.FindNextUnitCall.Instance;
        return ResultModule.Bind<THandle, Handle, string>(new Superpro.CheckDongleFound<THandle>(fn), handle);
      }

    }

    /// <summary>
    /// Reads a read result out of a shared reference cell; it runs only through ResultModule.Map,
    /// and so only after the read succeeded.
    /// </summary>
    [Serializable]
    internal sealed class ReadCellResult : FSharpFunc<Handle, ushort>
    {
      /// <summary>
      /// This reference is shared with the ReadCellCall built in the same readCellRaw call.
      /// </summary>
      public FSharpRef<ushort> v;

      [DebuggerNonUserCode]
      internal ReadCellResult(FSharpRef<ushort> v)
      {
        this.v = v;
      }

      public override ushort Invoke(Handle _arg1)
      {
        return this.v.contents;
      }
    }

    /// <summary>
    /// Native read of one cell; it writes the value into the shared reference and returns only the
    /// status.
    /// </summary>
    [Serializable]
    internal sealed class ReadCellCall : FSharpFunc<byte[], ushort>
    {
      public ushort num;

      public FSharpRef<ushort> v;

      [DebuggerNonUserCode]
      internal ReadCellCall(ushort num, FSharpRef<ushort> v)
      {
        this.num = num;
        this.v = v;
      }

      /// <summary>
      /// The native API fills a by-ref ushort, so the value is copied through a local and then
      /// stored back into the reference for ReadCellResult.
      /// </summary>
      public override ushort Invoke(byte[] p)
      {
        ushort contents = this.v.contents;
        ushort status = SproNative.RNBOsproRead(p, this.num, ref contents);
        this.v.contents = contents;
        return status;
      }
    }

    /// <summary>
    /// Discards a handle and yields unit, for steps that only need success or failure.
    /// </summary>
    [Serializable]
    internal sealed class IgnoreHandle : FSharpFunc<Handle, Unit>
    {
      internal static readonly IgnoreHandle Instance = new IgnoreHandle();

      [DebuggerNonUserCode]
      internal IgnoreHandle()
      {
      }

      public override Unit Invoke(Handle _arg1)
      {
        return null;
      }
    }

    [Serializable]
    internal sealed partial class WriteCellCall : FSharpFunc<byte[], ushort>
    {
      /// <summary>
      /// Cell index and value for a single native write.
      /// </summary>
      public ushort cell;

      public ushort value;

      [DebuggerNonUserCode]
      internal WriteCellCall(ushort cell, ushort value)
      {
        this.cell = cell;
        this.value = value;
      }
    }

    /// <summary>
    /// Last step of the long-date write chain: writes the year into the third long-date cell (base
    /// + 2).
    /// </summary>
    [Serializable]
    internal sealed class WriteYearAfterDay : FSharpFunc<Unit, FSharpResult<Unit, string>>
    {
      public DateTime date;

      public Handle handle;

      public ushort longDateCellIndex;

      [DebuggerNonUserCode]
      internal WriteYearAfterDay(DateTime date, Handle handle, ushort longDateCellIndex)
      {
        this.date = date;
        this.handle = handle;
        this.longDateCellIndex = longDateCellIndex;
      }

      public override FSharpResult<Unit, string> Invoke(Unit _arg3)
      {
        return Superpro.writeCellRaw((ushort)(this.longDateCellIndex + 2), (ushort)this.date.Year, this.handle);
      }
    }

    /// <summary>
    /// Writes the day at base + 1. Only if that succeeds does it bind to the year write, so a
    /// failed day write leaves the year untouched.
    /// </summary>
    [Serializable]
    internal sealed class WriteDayAfterMonth : FSharpFunc<Unit, FSharpResult<Unit, string>>
    {
      public DateTime date;

      public Handle handle;

      public ushort longDateCellIndex;

      [DebuggerNonUserCode]
      internal WriteDayAfterMonth(DateTime date, Handle handle, ushort longDateCellIndex)
      {
        this.date = date;
        this.handle = handle;
        this.longDateCellIndex = longDateCellIndex;
      }

      public override FSharpResult<Unit, string> Invoke(Unit _arg2)
      {
        return ResultModule.Bind<Unit, Unit, string>(new Superpro.WriteYearAfterDay(this.date, this.handle, this.longDateCellIndex), Superpro.writeCellRaw((ushort)(this.longDateCellIndex + 1), (ushort)this.date.Day, this.handle));
      }
    }

    /// <summary>
    /// Continuation run after the lifetime-number write. It writes the month at base + 0 and then
    /// chains the day and year writes. For a base of b, the cells written are b (month), b + 1
    /// (day) and b + 2 (year).
    /// </summary>
    [Serializable]
    internal sealed class WriteMonthAfterLifetime : FSharpFunc<Unit, FSharpResult<Unit, string>>
    {
      public DateTime date;

      public Handle handle;

      public ushort longDateCellIndex;

      [DebuggerNonUserCode]
      internal WriteMonthAfterLifetime(DateTime date, Handle handle, ushort longDateCellIndex)
      {
        this.date = date;
        this.handle = handle;
        this.longDateCellIndex = longDateCellIndex;
      }

      /// <summary>
      /// The base index comes from newDateFormatMap and cellMap in writeDateRaw.
      /// </summary>
      public override FSharpResult<Unit, string> Invoke(Unit _arg1)
      {
        return ResultModule.Bind<Unit, Unit, string>(new Superpro.WriteDayAfterMonth(this.date, this.handle, this.longDateCellIndex), Superpro.writeCellRaw((ushort)(this.longDateCellIndex + 0), (ushort)this.date.Month, this.handle));
      }
    }

    /// <summary>
    /// Year write for the chain that starts directly at the month write, used when no lifetime
    /// number is written first.
    /// </summary>
    [Serializable]
    internal sealed class WriteYearAfterNewDay : FSharpFunc<Unit, FSharpResult<Unit, string>>
    {
      public DateTime date;

      public Handle handle;

      public ushort longDateCellIndex;

      [DebuggerNonUserCode]
      internal WriteYearAfterNewDay(DateTime date, Handle handle, ushort longDateCellIndex)
      {
        this.date = date;
        this.handle = handle;
        this.longDateCellIndex = longDateCellIndex;
      }

      public override FSharpResult<Unit, string> Invoke(Unit _arg5)
      {
        return Superpro.writeCellRaw((ushort)(this.longDateCellIndex + 2), (ushort)this.date.Year, this.handle);
      }
    }

    /// <summary>
    /// Day-then-year continuation for that chain; the month has already been written by
    /// writeDateRaw.
    /// </summary>
    [Serializable]
    internal sealed class WriteDayAfterNewMonth : FSharpFunc<Unit, FSharpResult<Unit, string>>
    {
      public DateTime date;

      public Handle handle;

      public ushort longDateCellIndex;

      [DebuggerNonUserCode]
      internal WriteDayAfterNewMonth(DateTime date, Handle handle, ushort longDateCellIndex)
      {
        this.date = date;
        this.handle = handle;
        this.longDateCellIndex = longDateCellIndex;
      }

      public override FSharpResult<Unit, string> Invoke(Unit _arg4)
      {
        return ResultModule.Bind<Unit, Unit, string>(new Superpro.WriteYearAfterNewDay(this.date, this.handle, this.longDateCellIndex), Superpro.writeCellRaw((ushort)(this.longDateCellIndex + 1), (ushort)this.date.Day, this.handle));
      }
    }

    /// <summary>
    /// Converts an error string into LicenseReadError.NoProviderFound.
    /// </summary>
    [Serializable]
    internal sealed class ToNoProviderFound : FSharpFunc<string, LicenseReadError>
    {
      internal static readonly ToNoProviderFound Instance = new ToNoProviderFound();

      [DebuggerNonUserCode]
      internal ToNoProviderFound()
      {
      }

      public override LicenseReadError Invoke(string arg0)
      {
        return LicenseReadError.NewNoProviderFound(arg0);
      }

    }

    /// <summary>
    /// Builds the full DongleData once a serial number has been read. It reads all active cells,
    /// applies mapLifetimeValue, attaches a 64-entry dirty array that starts all false, and runs
    /// the 700-to-701 conversion.
    /// </summary>
    [Serializable]
    internal sealed class BuildDongleData : FSharpFunc<ushort, DongleData>
    {
      public int index;

      public Handle handle;

      [DebuggerNonUserCode]
      internal BuildDongleData(int index, Handle handle)
      {
        this.index = index;
        this.handle = handle;
      }

      /// <summary>
      /// mapLifetimeValue runs before the conversion, so the conversion sees the adjusted buffer.
      /// The conversion may write to the dongle and set the version cell to 701 in the returned
      /// data.
      /// </summary>
      public override DongleData Invoke(ushort sn)
      {
        DongleInfo dongleInfo = new DongleInfo(this.index, sn, DongleType.SuperPro);
        Block Block = Superpro.readBlock(this.handle);
        Superpro.mapLifetimeValue(Block);
        DongleData DongleData = new DongleData(dongleInfo, DongleBlock.NewSuperPro(Block, this.handle, ArrayModule.ZeroCreate<bool>(64)));
        Superpro.convertVersion700To701(DongleData, this.handle);
        return DongleData;
      }
    }

    /// <summary>
    /// Reads cell 0, which this code treats as the serial number, with error prefix SP6.
    /// </summary>
    [Serializable]
    internal sealed class ReadSerialNumber : FSharpFunc<Handle, FSharpResult<ushort, string>>
    {
      internal static readonly ReadSerialNumber Instance = new ReadSerialNumber();

      [DebuggerNonUserCode]
      internal ReadSerialNumber()
      {
      }

      public override FSharpResult<ushort, string> Invoke(Handle handle)
      {
        return Superpro.readCellRaw(0, "SP6: Unable to read Serial Number", handle);
      }

    }

    /// <summary>
    /// Adapter that passes a fixed index and the handle to findDongle.
    /// </summary>
    [Serializable]
    internal sealed class FindDongleAtIndex : FSharpFunc<Handle, FSharpResult<Handle, string>>
    {
      public int index;

      [DebuggerNonUserCode]
      internal FindDongleAtIndex(int index)
      {
        this.index = index;
      }

      public override FSharpResult<Handle, string> Invoke(Handle handle)
      {
        return Superpro.findDongle(this.index, handle);
      }
    }

    /// <summary>
    /// Native call that sets the contact-server value to the fixed string "RNBO_STANDALONE".
    /// </summary>
    [Serializable]
    internal sealed class SetContactServerCall : FSharpFunc<byte[], ushort>
    {
      internal static readonly SetContactServerCall Instance = new SetContactServerCall();

      [DebuggerNonUserCode]
      internal SetContactServerCall()
      {
      }

      public override ushort Invoke(byte[] p)
      {
        return SproNative.RNBOsproSetContactServer(p, "RNBO_STANDALONE");
      }

    }

    /// <summary>
    /// Runs the contact-server call through spro with error prefix SP5.
    /// </summary>
    [Serializable]
    internal sealed class SetContactServer : FSharpFunc<Handle, FSharpResult<Handle, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<byte[], ushort> fn;

      [DebuggerNonUserCode]
      internal SetContactServer(FSharpFunc<byte[], ushort> fn)
      {
        this.fn = fn;
      }

      public override FSharpResult<Handle, string> Invoke(Handle handle)
      {
        return Superpro.spro("SP5: Unable to set contact server info", this.fn, handle);
      }
    }

    /// <summary>
    /// Native terminal-service check, passing a fixed argument of 0.
    /// </summary>
    [Serializable]
    internal sealed class CheckTerminalServiceCall : FSharpFunc<byte[], ushort>
    {
      internal static readonly CheckTerminalServiceCall Instance = new CheckTerminalServiceCall();

      [DebuggerNonUserCode]
      internal CheckTerminalServiceCall()
      {
      }

      public override ushort Invoke(byte[] p)
      {
        return SproNative.RNBOsproCheckTerminalService(p, 0);
      }

    }

    /// <summary>
    /// Runs the terminal-service check through spro with error prefix SP3; status 70 decodes to the
    /// remote-session message.
    /// </summary>
    [Serializable]
    internal sealed class CheckTerminalService : FSharpFunc<Handle, FSharpResult<Handle, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<byte[], ushort> fn;

      [DebuggerNonUserCode]
      internal CheckTerminalService(FSharpFunc<byte[], ushort> fn)
      {
        this.fn = fn;
      }

      public override FSharpResult<Handle, string> Invoke(Handle handle)
      {
        return Superpro.spro("SP3: Unable to check for terminal service", this.fn, handle);
      }
    }

    /// <summary>
    /// Native initialization of the packet held by the handle.
    /// </summary>
    [Serializable]
    internal sealed class InitializeCall : FSharpFunc<byte[], ushort>
    {
      internal static readonly InitializeCall Instance = new InitializeCall();

      [DebuggerNonUserCode]
      internal InitializeCall()
      {
      }

      public override ushort Invoke(byte[] packet)
      {
        return SproNative.RNBOsproInitialize(packet);
      }

    }

    /// <summary>
    /// Runs initialization through spro with error prefix SP4.
    /// </summary>
    [Serializable]
    internal sealed class Initialize : FSharpFunc<Handle, FSharpResult<Handle, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<byte[], ushort> fn;

      [DebuggerNonUserCode]
      internal Initialize(FSharpFunc<byte[], ushort> fn)
      {
        this.fn = fn;
      }

      public override FSharpResult<Handle, string> Invoke(Handle handle)
      {
        return Superpro.spro("SP4: Unable to initialize", this.fn, handle);
      }
    }

    /// <summary>
    /// Native packet formatting, called with a fixed value.
    /// </summary>
    [Serializable]
    internal sealed class FormatPacketCall : FSharpFunc<byte[], ushort>
    {
      internal static readonly FormatPacketCall Instance = new FormatPacketCall();

      [DebuggerNonUserCode]
      internal FormatPacketCall()
      {
      }

      public override ushort Invoke(byte[] p)
      {
        return SproNative.RNBOsproFormatPacket(p, 1028);
      }

    }

    /// <summary>
    /// Writes one cell during flush, and only when its dirty flag is set and its index is greater
    /// than 7. Cells 0 to 7 are never written back, even when flagged. For example, a dirty cell 5
    /// yields Ok with no write, while a dirty cell 10 is written.
    /// </summary>
    [Serializable]
    internal sealed class WriteDirtyCell<TState> : FSharpFunc<TState, FSharpResult<Unit, string>>
    {
      public Handle handle;

      public bool[] cellsToWrite;

      public int i;

      public ushort v;

      [DebuggerNonUserCode]
      internal WriteDirtyCell(Handle handle, bool[] cellsToWrite, int i, ushort v)
      {
        this.handle = handle;
        this.cellsToWrite = cellsToWrite;
        this.i = i;
        this.v = v;
      }

      /// <summary>
      /// The argument is ignored, so the outcome depends only on the captured index, value and
      /// flags.
      /// </summary>
      public override FSharpResult<Unit, string> Invoke(TState _arg1)
      {
        bool flag = true;
        bool flag2 = this.cellsToWrite[this.i] == flag && this.i > 7;
        FSharpResult<Unit, string> result;
        if (flag2)
        {
          result = Superpro.writeCellRaw((ushort)this.i, this.v, this.handle);
        }
        else
        {
          result = FSharpResult<Unit, string>.NewOk(null);
        }

        return result;
      }
    }

    [Serializable]
    internal sealed partial class WriteDirtyCellFolder<TState> : OptimizedClosures.FSharpFunc<int, FSharpResult<TState, string>, ushort, FSharpResult<Unit, string>>
    {
      public Handle handle;

      public bool[] cellsToWrite;

      [DebuggerNonUserCode]
      internal WriteDirtyCellFolder(Handle handle, bool[] cellsToWrite)
      {
        this.handle = handle;
        this.cellsToWrite = cellsToWrite;
      }
    }

    /// <summary>
    /// Clears one dirty flag; the element value passed in is ignored.
    /// </summary>
    [Serializable]
    internal sealed class ClearDirtyFlag : OptimizedClosures.FSharpFunc<int, bool, Unit>
    {
      public bool[] cellsToWrite;

      [DebuggerNonUserCode]
      internal ClearDirtyFlag(bool[] cellsToWrite)
      {
        this.cellsToWrite = cellsToWrite;
      }

      public override Unit Invoke(int i, bool _arg1)
      {
        this.cellsToWrite[i] = false;
        return null;
      }
    }

    /// <summary>
    /// Clears every dirty flag and reports Ok. flush binds it after the writes, so it runs only
    /// when they succeeded, and a failed flush keeps the flags for a later attempt.
    /// </summary>
    [Serializable]
    internal sealed class ClearDirtyFlags : FSharpFunc<Unit, FSharpResult<Unit, string>>
    {
      public bool[] cellsToWrite;

      [DebuggerNonUserCode]
      internal ClearDirtyFlags(bool[] cellsToWrite)
      {
        this.cellsToWrite = cellsToWrite;
      }

      public override FSharpResult<Unit, string> Invoke(Unit _arg2)
      {
        ArrayModule.IterateIndexed<bool>(new Superpro.ClearDirtyFlag(this.cellsToWrite), this.cellsToWrite);
        return FSharpResult<Unit, string>.NewOk(null);
      }
    }

    /// <summary>
    /// Read-only accessor for a value held in g.hg.
    /// </summary>
    internal static DateTime oldFormatCutoffDate
    {
      get
      {
        return g.hg.rp;
      }
    }

    internal static object syncObj
    {
      get
      {
        return g.hg.rq;
      }
    }

    /// <summary>
    /// Decodes a native status into text. Unlisted codes, including 0, 7, 9, 10 and 14, fall
    /// through to the default; for example, 42 gives "Unknown error number 42".
    /// </summary>
    internal static string getErrorMessage(ushort num)
    {
      switch (num)
      {
        case 1:
          return "Invalid function code";
        case 2:
          return "Invalid packet";
        case 3:
          return "Unit not found";
        case 4:
          return "Access denied";
        case 5:
          return "Invalid memory address";
        case 6:
          return "Invalid access code";
        case 8:
          return "Write not ready";
        case 11:
          return "Driver open error";
        case 12:
          return "Driver not installed";
        case 13:
          return "Io communications error";
        case 15:
          return "Packet too small";
        case 16:
          return "Invalid parameter";
        case 17:
          return "Memory access error";
        case 18:
          return "Version not supported";
        case 19:
          return "OS not supported";
        case 70:
          return "Requested operations are not available over a Remote session";
        default:
          return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<ushort, string>>(new PrintfFormat<FSharpFunc<ushort, string>, Unit, string, string, ushort>("Unknown error number %u")).Invoke(num);
      }
    }

    /// <summary>
    /// Shared wrapper for every native step. It invokes fn on the handle's packet and returns the
    /// same handle in Ok on success. Otherwise it returns "context: decoded message"; for example,
    /// context "SP4: Unable to initialize" with status 12 gives "SP4: Unable to initialize: Driver
    /// not installed".
    /// </summary>
    internal static FSharpResult<Handle, string> spro(string error, FSharpFunc<byte[], ushort> fn, Handle handle)
    {
      ushort uShort = fn.Invoke(handle.packet);
      FSharpResult<Handle, string> result;
      if (uShort != Superpro.SP_SUCCESS)
      {
        FSharpFunc<string, FSharpFunc<string, string>> errorWithError = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s: %s"));
        result = FSharpResult<Handle, string>.NewError(FSharpFunc<string, string>.InvokeFast<string>(new Superpro.FormatFirstArgument(errorWithError), error, Superpro.getErrorMessage(uShort)));
      }
      else
      {
        result = FSharpResult<Handle, string>.NewOk(handle);
      }

      return result;
    }

    /// <summary>
    /// Exposes the cached fold step as a curried function, so it can be passed to a fold over any
    /// item type.
    /// </summary>
    internal static FSharpFunc<FSharpResult<THandle, string>, FSharpFunc<TItem, FSharpResult<Handle, string>>> findNextUnitStep<THandle, TItem>() where THandle : Handle
    {
      return Superpro.FindNextUnitStep<THandle, TItem>.Instance;
    }

    /// <summary>
    /// Reads one cell as a Result. The reference starts at 0; ReadCellCall fills it during the
    /// native call, and Map reads it back only on Ok. On failure the error text is errorMessage
    /// plus the decoded status.
    /// </summary>
    internal static FSharpResult<ushort, string> readCellRaw(ushort num, string errorMessage, Handle handle)
    {
      FSharpRef<ushort> v = new FSharpRef<ushort>(0);
      return Microsoft.FSharp.Core.ResultModule.Map<Handle, ushort, string>(new Superpro.ReadCellResult(v), Superpro.spro(errorMessage, new Superpro.ReadCellCall(num, v), handle));
    }

    /// <summary>
    /// Read-only accessor for a value held in g.hg.
    /// </summary>
    internal static Tuple<int, ushort>[] constantKeyCodes
    {
      
      get
      {
        return g.hg.rr;
      }
    }

    /// <summary>
    /// Read-only accessor for the list of cell indexes that readBlock reads.
    /// </summary>
    internal static int[] activeCells
    {
      
      get
      {
        return g.hg.rs;
      }
    }

    /// <summary>
    /// Reads one cell into the block buffer. Tag 1 is the Error case, which stores ushort.MaxValue
    /// (65535) instead of failing, so a read error shows up only as an all-ones cell.
    /// </summary>
    internal static void readCellInto(Handle handle, Block block, int index)
    {
      FSharpResult<ushort, string> cellResult = Superpro.readCellRaw((ushort)index, "SP8: Unable to read cell", handle);
      block.buffer[index] = cellResult.Tag == 1 ? ushort.MaxValue : cellResult.ResultValue;
    }

    /// <summary>
    /// Reads only the indexes in activeCells. Other buffer entries keep whatever a new Block holds.
    /// A null list throws ArgumentNullException, and the loop counter uses checked arithmetic.
    /// </summary>
    internal static Block readBlock(Handle handle)
    {
      Block Block = new Block();
      int[] array = Superpro.activeCells;
      if (array == null)
      {
        throw new ArgumentNullException("array");
      }
      for (int i = 0; i < array.Length; i = checked(i + 1))
      {
        Superpro.readCellInto(handle, Block, array[i]);
      }
      return Block;
    }

    /// <summary>
    /// Accessor that maps each TalteNixCell to its buffer index.
    /// </summary>
    internal static FSharpMap<TalteNixCell, int> cellMap
    {
      
      get
      {
        return g.hg.rt;
      }
    }

    /// <summary>
    /// Accessor that maps a date cell to the cell whose index is the base of its month, day and
    /// year triple.
    /// </summary>
    internal static FSharpMap<TalteNixCell, TalteNixCell> newDateFormatMap
    {
      
      get
      {
        return g.hg.ru;
      }
    }

    /// <summary>
    /// Encodes a date as whole seconds since LegacyDateHandling.referenceTime, divided by 10000,
    /// minus 50000. For example, 600,000,000 seconds gives 60000 - 50000 = 10000.
    /// </summary>
    internal static ushort getLifetimeNumber(DateTime date)
    {
      TimeSpan timeSpan = date - LegacyDateHandling.referenceTime;
      return (ushort)((long)timeSpan.TotalSeconds / 10000L - 50000L);
    }

    /// <summary>
    /// Chooses the decoding by the version cell. At exactly 700 it decodes the short lifetime
    /// number in the cell's own slot; at any other value it builds a UTC midnight date from the
    /// month, day and year cells. It always returns Ok, but DateTime throws if those cells hold
    /// invalid components, such as 65535 left by a failed read.
    /// </summary>
    internal static FSharpResult<DateTime, TError> readDateLegacy<TError>(DongleData data, TalteNixCell cell)
    {
      int num = Superpro.cellMap[Superpro.newDateFormatMap[cell]];
      ushort num2 = data.Block.buffer[Superpro.cellMap[TalteNixCell.Version]];
      ushort num3 = num2;
      FSharpResult<DateTime, TError> result;
      if (num3 == 700)
      {
        result = FSharpResult<DateTime, TError>.NewOk(Superpro.lifeTimeNumberToDate(data.Block.buffer[Superpro.cellMap[cell]], 1));
      }
      else
      {
        result = FSharpResult<DateTime, TError>.NewOk(new DateTime((int)data.Block.buffer[num + 2], (int)data.Block.buffer[num + 0], (int)data.Block.buffer[num + 1], 0, 0, 0, DateTimeKind.Utc));
      }
      return result;
    }

    /// <summary>
    /// Updates only the in-memory buffer, storing both the 701 lifetime number and the month, day
    /// and year triple. It neither writes to the dongle nor marks cells dirty.
    /// </summary>
    internal static void writeDateLegacy(DongleData data, TalteNixCell cell, DateTime date)
    {
      int num = Superpro.cellMap[Superpro.newDateFormatMap[cell]];
      data.Block.buffer[Superpro.cellMap[cell]] = Superpro.getLifetimeNumber701(date);
      data.Block.buffer[num + 0] = (ushort)date.Month;
      data.Block.buffer[num + 1] = (ushort)date.Day;
      data.Block.buffer[num + 2] = (ushort)date.Year;
    }

    /// <summary>
    /// Writes a date straight to the dongle. Cells 13 and 14 first write the lifetime number to
    /// their own slot and then the month, day and year triple. Cell 15 writes only the triple. Any
    /// other cell returns Ok without writing.
    /// </summary>
    internal static FSharpResult<Unit, string> writeDateRaw(TalteNixCell cell, DateTime date, Handle handle)
    {
      // Narrowing the base index to ushort is safe only while cellMap indexes fit in 16 bits.
      ushort uShort = (ushort)Superpro.cellMap[Superpro.newDateFormatMap[cell]];
      switch ((int)cell)
      {
        case 13:
        case 14:
          {
            return ResultModule.Bind<Unit, Unit, string>(new Superpro.WriteMonthAfterLifetime(date, handle, uShort), Superpro.writeCellRaw((ushort)Superpro.cellMap[cell], Superpro.getLifetimeNumber701(date), handle));
          }
        case 15:
          {
            return ResultModule.Bind<Unit, Unit, string>(new Superpro.WriteDayAfterNewMonth(date, handle, uShort), Superpro.writeCellRaw((ushort)(uShort + 0), (ushort)date.Month, handle));
          }
        default:
          return FSharpResult<Unit, string>.NewOk(null);
      }
    }

    /// <summary>
    /// Marks or clears the three consecutive long-date flags starting at the mapped base index.
    /// </summary>
    internal static void setLongDateCellsDirty(TalteNixCell cell, bool value, bool[] d, Unit unitVar0)
    {
      int num = Superpro.cellMap[Superpro.newDateFormatMap[cell]];
      d[num + 0] = value;
      d[num + 1] = value;
      d[num + 2] = value;
    }

    /// <summary>
    /// Only SuperPro blocks carry dirty flags; other variants are left unchanged. Cells 13 and 14
    /// flag their own slot and the triple, cell 15 only the triple, and every other cell only its
    /// own slot, which mirrors what writeDateRaw writes.
    /// </summary>
    internal static void setCellDirty(TalteNixCell cell, DongleBlock block, bool value)
    {
      int num = Superpro.cellMap[cell];
      if (block is DongleBlock.SuperPro)
      {
        DongleBlock.SuperPro superPro = (DongleBlock.SuperPro) block;
        bool[] array = superPro._dirtyBlock;
        switch ((int)cell)
        {
          case 13:
          case 14:
            {
              array[num] = value;
              Superpro.setLongDateCellsDirty(cell, value, array, null);
              break;
            }
          case 15:
            {
              Superpro.setLongDateCellsDirty(cell, value, array, null);
              break;
            }
          default:
            {
              array[num] = value;
              break;
            }
        }
      }
    }

    /// <summary>
    /// If the LifetimeA cell holds 29, LifetimeB is set to 0 in the buffer only; nothing is written
    /// to the dongle.
    /// </summary>
    internal static void mapLifetimeValue(Block block)
    {
      int num = Superpro.cellMap[TalteNixCell.LifetimeA];
      int num2 = Superpro.cellMap[TalteNixCell.LifetimeB];
      if (block.buffer[num] == 29)
      {
        block.buffer[num2] = 0;
      }
    }

    /// <summary>
    /// Decodes the short lifetime number, stores both forms in memory, and then writes the same
    /// date to the dongle.
    /// </summary>
    internal static FSharpResult<Unit, string> convertOldShortDateToNewLongDate(TalteNixCell cell, DongleData data, Handle handle)
    {
      DateTime date = Superpro.lifeTimeNumberToDate(data.Block.buffer[Superpro.cellMap[cell]], 1);
      Superpro.writeDateLegacy(data, cell, date);
      return Superpro.writeDateRaw(cell, date, handle);
    }

    /// <summary>
    /// Acts only when the version cell holds exactly 700. The version is set to 701 in memory and
    /// on the dongle before the date conversion, and the converted triples are what readDateLegacy
    /// reads once the version is no longer 700.
    /// </summary>
    internal static void convertVersion700To701(DongleData data, Handle handle)
    {
      int num = Superpro.cellMap[TalteNixCell.Version];
      ushort num2 = data.Block.buffer[num];
      ushort num3 = num2;
      if (700u <= num3 && num3 <= 700u)
      {
        data.Block.buffer[num] = 701;
        Superpro.writeCellRaw((ushort)num, 701, handle);
        // The results of these date writes are kept in locals only; the method returns nothing
        // either way.
        FSharpResult<Unit, string> fSharpResult = Superpro.convertOldShortDateToNewLongDate(TalteNixCell.TempDeathDate, data, handle);
        FSharpResult<Unit, string> fSharpResult2 = Superpro.convertOldShortDateToNewLongDate(TalteNixCell.LastReadDate, data, handle);
      }
    }

    /// <summary>
    /// Applies a product check only when the LicenseTypeA cell holds 3283; any other value passes.
    /// The check tests bit 1 of buffer cell 42: for example, 3 passes and 2 fails.
    /// </summary>
    internal static FSharpResult<Unit, string> verifyFixedLicenseProduct(DongleData data)
    {
      ushort num = data.Block.buffer[Superpro.cellMap[TalteNixCell.LicenseTypeA]];
      ushort num2 = num;
      FSharpResult<Unit, string> result;
      if (num2 == 3283)
      {
        ushort num3 = data.Block.buffer[42];
        Superpro.LegacyProductEnum legacyProductEnum = (Superpro.LegacyProductEnum) num3;
        if (legacyProductEnum.HasFlag(Superpro.LegacyProductEnum.EarthVolumetricStudio))
        {
          result = FSharpResult<Unit, string>.NewOk(null);
        }
        else
        {
          result = FSharpResult<Unit, string>.NewError("Invalid license, 4dim and EVS Pro are not supported");
        }
      }
      else
      {
        result = FSharpResult<Unit, string>.NewOk(null);
      }
      return result;
    }

    /// <summary>
    /// Builds the per-cell write step for a given index and value.
    /// </summary>
    internal static FSharpFunc<TState, FSharpResult<Unit, string>> writeDirtyCell<TState>(Handle handle, bool[] cellsToWrite, int i, ushort v)
    {
      return new Superpro.WriteDirtyCell<TState>(handle, cellsToWrite, i, v);
    }

    /// <summary>
    /// Builds the indexed fold function that flush applies to each buffer cell.
    /// </summary>
    internal static FSharpFunc<int, FSharpFunc<FSharpResult<TState, string>, FSharpFunc<ushort, FSharpResult<Unit, string>>>> writeDirtyCellFolder<TState>(Handle handle, bool[] cellsToWrite)
    {
      return new Superpro.WriteDirtyCellFolder<TState>(handle, cellsToWrite);
    }

    /// <summary>
    /// Folds over the whole block buffer starting from Ok, then binds ClearDirtyFlags, so the flags
    /// are cleared only if the fold ends in Ok.
    /// </summary>
    internal static FSharpResult<Unit, string> flush(Block block, Handle handle, bool[] cellsToWrite)
    {
      return ResultModule.Bind<Unit, Unit, string>(new Superpro.ClearDirtyFlags(cellsToWrite), Array.foldi<FSharpResult<Unit, string>, ushort>(Superpro.writeDirtyCellFolder<Unit>(handle, cellsToWrite), FSharpResult<Unit, string>.NewOk(null), block.buffer));
    }


    /// <summary>
    /// Bit flags stored in buffer cell 42, tested with HasFlag by verifyFixedLicenseProduct.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal enum LegacyProductEnum : ushort
    {
      None = 0,
      EarthVolumetricStudio = 1
    }

  }
}
