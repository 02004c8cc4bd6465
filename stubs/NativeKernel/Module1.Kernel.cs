// Stand-in for the native visualisation kernel that 007 calls (Module1's kernel functions,
// NativeModule and the native structs they hand over), compiled into App as part of the partial
// Module1. Plain: it keeps its state in the native memory it is handed, or in managed fields.
using ONHDWOY3ohBPDpRC9L33;

internal partial class Module1
{
    /// <summary>Sets up a memory tracker in the memory given; tracking starts off.</summary>
    internal static unsafe lOyYLADeVusYaOgxJRHT* hlz(lOyYLADeVusYaOgxJRHT* tracker)
    {
        tracker->Enabled = 0;
        tracker->Flushes = 0;
        return tracker;
    }

    /// <summary>Stops tracking.</summary>
    internal static unsafe void hma(lOyYLADeVusYaOgxJRHT* tracker) => tracker->Enabled = 0;

    /// <summary>Starts tracking.</summary>
    internal static unsafe void hmb(lOyYLADeVusYaOgxJRHT* tracker) => tracker->Enabled = 1;

    /// <summary>Flushes what the tracker holds.</summary>
    internal static unsafe void FreeCoordinateList(lOyYLADeVusYaOgxJRHT* tracker) => tracker->Flushes++;
}

/// <summary>
/// The kernel's module-level state.
/// </summary>
internal static class NativeModule
{
    /// <summary>How deep the module being run is nested in other modules; 0 at the top level.</summary>
    internal static int NestingDepth;

    internal static int GetModuleNestingDepth() => NestingDepth;
}

namespace ONHDWOY3ohBPDpRC9L33
{
    /// <summary>The kernel's memory tracker (8 bytes).</summary>
    internal struct lOyYLADeVusYaOgxJRHT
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
