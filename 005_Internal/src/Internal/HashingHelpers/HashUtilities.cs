using System;
using System.Runtime.CompilerServices;

namespace Internal.HashingHelpers;

/// <summary>
/// Packing and hash-mixing helpers.
/// </summary>
[System.ComponentModel.Description("~A17C0D2E/31F0D6A287CE495B")]
internal static class HashUtilities
{
     /// <summary>
     /// Packs the tag in the low three bits and one plus the index in the remaining high bits.
     /// An <paramref name="index"/> value of <c>-1</c> means no index.
     /// </summary>
     [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long Encode(int tag, int index = -1)
    {
        // Index -1 is stored as zero, so tag 5 with no index packs to 5, and tag 5 with index 2
        // packs to (3 << 3) | 5 = 29. The tag must fit in three bits, because higher bits would
        // mix into the index.
        return checked((((long)(index + 1)) << 3) | (uint)tag);
    }
    
     /// <summary>
     /// Unpacks the tag from the low three bits.
     /// </summary>
     [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.Description("~D5E3A90B/54E91B2C7A603FD8")]
    internal static int DecodeTag(long packed)
    {
        // The cast keeps the low 32 bits, which holds all three tag bits.
        return ((int)packed) & 7;
    }
    
     /// <summary>
     /// Unpacks the index from the high bits. Returns <c>-1</c> when no index is stored.
     /// </summary>
     [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.Description("~D5E3A90B/E70A3C19B5428D6F")]
    internal static int DecodeIndex(long packed)
    {
        // The checked cast throws if the stored index does not fit an int instead of wrapping
        // around.
        return checked((int)(packed >> 3) - 1);
    }

    /// <summary>
    /// Mixes a 64-bit value with a seed through the shared permutation mixer.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong ComputeHash64(ulong value, int seed)
    {
        return App.IndexShuffle.PermutationMath.MixHash(value, seed, 0, default(HashSeedOption), 1128679252u);
    }
    
     /// <summary>
     /// Combines the accumulator with the mixed value of <paramref name="value"/>, <paramref name="salt"/>
     /// and <paramref name="entry"/>, masked by <paramref name="mask"/>.
     /// </summary>
     [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.Description("~E52A7C91/11")]
    internal static int MixHashState(int accumulator, ulong value, int salt, int entry, int mask)
    {
        unchecked
        {
            // Only the mixed bits under the mask are xored in, so with a table mask the
            // accumulator keeps a valid index when it starts below the mask.
            return accumulator ^ (((int)MixWord(value, salt, entry)) & mask);
        }
    }

     /// <summary>
     /// Alternate mix variant that xors 0x60000000 into the salt.
     /// </summary>
     [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.Description("~E52A7C91/12")]
    internal static int MixHashStateAlt(int accumulator, ulong value, int salt, int entry, int mask)
    {
        return MixHashState(accumulator, value, 0x60000000 ^ salt, entry, mask);
    }
    
     /// <summary>
     /// Handler-specific mix variant. The handler's start, end and kind are folded into the salt with
     /// repeating-byte multipliers, and <paramref name="upgrade"/> selects the second entry.
     /// </summary>
     [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.Description("~E52A7C91/13")]
    internal static int MixHashWithHandler(int accumulator, ulong value, in ExceptionHandling.ExceptionRegion handler, bool upgrade, int mask)
    {
        unchecked
        {
            // Start, end and kind each scale by a different repeating multiplier, and the top bits
            // 0xA0000000 keep this salt family apart from the 0x60000000 one.
            int salt = (int)0xA0000000 ^ (handler.GetTryStart() * 0x1F1F1F1F) ^ (handler.GetTryEnd() * 0x01010101) ^ ((byte)handler.GetKind() * 0x11111111);
            return MixHashState(accumulator, value, salt, upgrade ? 1 : 0, mask);
        }
    }
    
     /// <summary>
     /// Returns the smallest mask of the form 2^k - 1 that is greater than or equal to
     /// <paramref name="count"/> - 1, i.e. the line mask of a power-of-two table holding
     /// <paramref name="count"/> entries. Non-positive counts yield zero.
     /// </summary>
     internal static int GetLineMask(int count)
    {
        // Subtracting one first keeps exact powers of two from doubling; count 8 gives 7, count 9
        // gives 15, and counts 0 and 1 give 0.
        int spread0 = Math.Max(0, count - 1);
        // Each step copies the highest set bit into the bits below it, and after five steps every
        // lower bit is filled.
        int spread1 = spread0 | spread0 >>> 1;
        int spread2 = spread1 | spread1 >>> 2;
        int spread3 = spread2 | spread2 >>> 4;
        int spread4 = spread3 | spread3 >>> 8;
        return spread4 | spread4 >>> 16;
    }

     /// <summary>
     /// Folds the 64-bit value into 32 bits, adds the salted entry, rotates by a salt-dependent
     /// amount and finishes with an xor-shift.
     /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.Description("~E52A7C91/14")]
    private static uint MixWord(ulong value, int salt, int entry)
    {
        // The high half is rotated before being xored into the low half, so both halves affect the
        // result; the rotation amount comes from the low five bits of salt xor entry.
        uint rotated = Core.Buffers.BufferHelpers.RotateLeft((((uint)value ^ Core.Buffers.BufferHelpers.RotateLeft((uint)(value >> 32), 11)) + (uint)(salt * -1640531527)) ^ (uint)((entry + 1) * -2048144789), (salt ^ entry) & 31);
        return rotated ^ (rotated >> 16);
    }
}
