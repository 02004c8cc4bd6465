using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  /// <summary>
  /// KeyLok dongles through KeyLokFortressNative. The KeyLok cell map and constant key codes are not
  /// in the tree: they refuse, so every KeyLok check fails closed.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class KeyLokFortress
  {
    /// <summary>The most keys one scan looks at, as many as foldOverDongles has slots.</summary>
    internal const uint MaxKeys = 12;

    internal static FSharpMap<TalteNixCell, int> cellMap => throw new NotSupportedException("The KeyLok cell map is not available.");

    internal static Tuple<int, ushort>[] constantKeyCodes => throw new NotSupportedException("The KeyLok key codes are not available.");

    /// <summary>
    /// Writes a date to the key day-first, as Dongle.readDate reads KeyLok dates, one cell at a
    /// time through KFUNC as Dongle.writeCellRawFn does.
    /// </summary>
    internal static void writeDateRaw(TalteNixCell cell, DateTime date)
    {
      int index = KeyLokFortress.cellMap[cell];
      KeyLokFortressNative.KFUNC(KeyLokOperations.WRITEVARWORD, index, date.Day, 0);
      KeyLokFortressNative.KFUNC(KeyLokOperations.WRITEVARWORD, index + 1, date.Month, 0);
      KeyLokFortressNative.KFUNC(KeyLokOperations.WRITEVARWORD, index + 2, date.Year, 0);
    }

    /// <summary>
    /// The key in slot index (1-based) among the attached keys, with its block read; NoProviderFound
    /// when fewer keys are attached.
    /// </summary>
    internal static FSharpResult<DongleData, LicenseReadError> initialize(int index)
    {
      IntPtr serials = Marshal.AllocHGlobal((int) MaxKeys * sizeof(uint));
      try
      {
        uint count = KeyLokFortressNative.KGETSNS(serials, MaxKeys);
        if (index < 1 || index > count || index > MaxKeys)
          return FSharpResult<DongleData, LicenseReadError>.NewError(LicenseReadError.NewNoProviderFound("KL1: Dongle not found"));
        ushort serial = (ushort) Marshal.ReadInt32(serials, (index - 1) * sizeof(uint));
        KeyLokFortressNative.KFUNC(KeyLokOperations.SELECTTARGETSN, serial, 0, 0);
        Block block = new Block();
        KeyLokFortressNative.KBLOCK(KeyLokOperations.READBLOCK, 0u, (uint) ArrayModule.Length<ushort>(block.buffer), block.buffer);
        return FSharpResult<DongleData, LicenseReadError>.NewOk(new DongleData(new DongleInfo(index, serial, DongleType.KeyLok), DongleBlock.NewKeyLok(block)));
      }
      finally
      {
        Marshal.FreeHGlobal(serials);
      }
    }
  }
}
