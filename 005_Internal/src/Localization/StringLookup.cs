/*
 * Maps a numeric id to text through a single forwarding call into StringTable, with inlining
 * requested for callers such as ItemRef.ToString.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Localization
{
    [Description("~A17C0D2E/7E9C51A304B8D26F")]
    internal static class StringLookup
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static string Get(int id)
        {
            return StringTable.cBoK8qndvTaQ6j6QOTLT.Fd8nd4h5X5l(id);
        }
    }
}
