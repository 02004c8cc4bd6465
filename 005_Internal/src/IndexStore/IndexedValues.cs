using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IndexStore;

/// <summary>
/// Keeps a rank next to a snapshot of integer items.
/// </summary>
[Description("~A17C0D2E/F2556648BFB3C1CB")]
internal sealed class IndexedValues
{
    private readonly int rank;

    private readonly int[] items;

    public IndexedValues(int rankValue, IEnumerable<int> values)
    {
        rank = rankValue;
        // Enumerates values once into an array; later changes to the source are not seen.
        items = values.ToArray();
    }

    public int GetRank()
    {
        return rank;
    }

    public int[] GetItems()
    {
        return items;
    }
}
