// Stand-in for the native visualisation kernel that 007 calls (Module1's kernel functions,
// NativeModule and the native structs they hand over), compiled into App as part of the partial
// Module1. Plain: it keeps its state in the native memory it is handed, in managed fields, or in
// the objects of KernelObjects.cs.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BNXUxiDsFLWwAPvGXDs6;
using ONHDWOY3ohBPDpRC9L33;
using TalteNix.Colors;

internal partial class Module1
{
    /// <summary>Sets up a memory tracker in the memory given; tracking starts off.</summary>
    internal static unsafe NativeMemoryTracker* hlz(NativeMemoryTracker* tracker)
    {
        tracker->Enabled = 0;
        tracker->Flushes = 0;
        return tracker;
    }

    /// <summary>Stops tracking.</summary>
    internal static unsafe void hma(NativeMemoryTracker* tracker) => tracker->Enabled = 0;

    /// <summary>Starts tracking.</summary>
    internal static unsafe void hmb(NativeMemoryTracker* tracker) => tracker->Enabled = 1;

    /// <summary>Flushes what the tracker holds.</summary>
    internal static unsafe void FlushTracker(NativeMemoryTracker* tracker) => tracker->Flushes++;

    /// <summary>Whether the group has an entry of that name.</summary>
    internal static unsafe bool HasEntry(NativeHandleStruct* group, sbyte* name) =>
        NativeKernel.Get<Dictionary<string, double>>(group).ContainsKey(ToManaged(name));

    /// <summary>The group's number entry of that name; a missing name is refused.</summary>
    internal static unsafe double GetDoubleEntry(NativeHandleStruct* group, sbyte* name) =>
        NativeKernel.Get<Dictionary<string, double>>(group)[ToManaged(name)];

    /// <summary>Sets the group's number entry of that name, creating it when missing.</summary>
    internal static unsafe void SetDoubleEntry(NativeHandleStruct* group, sbyte* name, double value) =>
        NativeKernel.Get<Dictionary<string, double>>(group)[ToManaged(name)] = value;

    /// <summary>The native block that holds the kernel object's managed value behind a GC handle
    /// (at offset 8); made on the first call, the same block after.</summary>
    internal static unsafe nint GetOrCreateWpfValue(NativeHandleStruct* kernelObject) =>
        (nint)NativeKernel.Get<ManagedValue>(kernelObject).GetBlock();

    /// <summary>Sets the kernel colour's channels from an RGB colour.</summary>
    internal static unsafe void rgbToEvs(EvsColor* color, RgbColor rgb)
    {
        color->Alpha = rgb.Alpha;
        color->Red = rgb.Red;
        color->Green = rgb.Green;
        color->Blue = rgb.Blue;
    }
}

/// <summary>
/// The kernel's module-level state.
/// </summary>
internal static class NativeModule
{
    /// <summary>How deep the module being run is nested in other modules; 0 at the top level.</summary>
    internal static int NestingDepth;

    internal static int GetModuleNestingDepth() => NestingDepth;

    /// <summary>Copies an 8-byte cell.</summary>
    internal static unsafe void CopyCell(avIRcJDdMG4K7AL3Wjhp.NativeCell* target, avIRcJDdMG4K7AL3Wjhp.NativeCell* source) => *(long*)target = *(long*)source;

    /// <summary>Ends an 8-byte cell: it holds nothing after.</summary>
    internal static unsafe void DestroyCell(avIRcJDdMG4K7AL3Wjhp.NativeCell* cell) => *(long*)cell = 0;

    /// <summary>Copy-assigns a byte container: the target's storage is freed and takes a copy of the
    /// source's elements.</summary>
    internal static unsafe void AssignBlock(std.NativeBlock* target, std.NativeBlock* source)
    {
        if (target == source)
        {
            return;
        }
        byte** from = (byte**)source;
        long count = from[1] - from[0];
        Module1.TidyDu(target);
        byte** to = (byte**)target;
        if (count > 0)
        {
            to[0] = (byte*)Module1.Allocate((ulong)count);
            to[1] = to[2] = Module1.CopyBytesCore(from[0], from[1], to[0]);
        }
    }

    /// <summary>Ends a byte container, freeing its storage.</summary>
    internal static unsafe void DestroyBlock(std.NativeBlock* block) => Module1.TidyDu(block);

    /// <summary>Frees a native buffer (null does nothing).</summary>
    internal static unsafe void FreeMemory(void* buffer) => NativeMemory.Free(buffer);
}

namespace ONHDWOY3ohBPDpRC9L33
{
    /// <summary>The kernel's memory tracker (8 bytes).</summary>
    internal struct NativeMemoryTracker
    {
        public int Enabled;
        public int Flushes;
    }
}

namespace wG3ZumDe0PcIybngoyDS
{
    /// <summary>Layout placeholder of the namespace MemoryTracker imports.</summary>
    internal struct TrackerLayout
    {
    }
}
