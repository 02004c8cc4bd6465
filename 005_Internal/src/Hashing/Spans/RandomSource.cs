using Core.Buffers;

namespace Hashing.Spans;

/// <summary>
/// The long register bank that DynamicCallSite reads arguments from, and the checksum mixing with
/// which ExecutionState seeds a frame. The mixing is deterministic.
/// </summary>
internal sealed class RandomSource
{
    private readonly long[] registers;

    public RandomSource(long[] registers)
    {
        this.registers = registers;
    }

    internal long LoadLong(int slot)
    {
        return registers[slot];
    }

    /// <summary>
    /// A 32-bit finaliser: each step spreads the high bits into the low ones, so every input bit
    /// reaches every output bit.
    /// </summary>
    internal static uint Scramble(uint value)
    {
        value ^= value >> 16;
        value *= 0x85EBCA6Bu;
        value ^= value >> 13;
        value *= 0xC2B2AE35u;
        return value ^ (value >> 16);
    }

    internal static uint MixSeeds(uint first, uint second)
    {
        return Scramble(first ^ BufferHelpers.RotateLeft(second, 16));
    }

    /// <summary>
    /// The index and offset enter the mix with the value, and each call scrambles the running
    /// checksum again, so the same values at other positions give other checksums.
    /// </summary>
    internal static uint MixArgument(uint checksum, int index, int offset, long value)
    {
        uint position = Scramble(((uint)index * 0x9E3779B9u) ^ (uint)offset);
        return Scramble(checksum ^ position ^ (uint)value ^ BufferHelpers.RotateLeft((uint)(value >> 32), 11));
    }
}
