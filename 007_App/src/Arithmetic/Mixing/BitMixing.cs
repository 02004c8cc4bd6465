/*
 * Derives pseudo-random masks from a seed, an index and a key by shift-and-xor scrambling, and
 * applies them to values with XOR. Running a mix twice with the same arguments gives back the
 * original value. The two 64-bit hashes share one core and differ only in the salt passed to it. A
 * separate helper compares the signs of two ints.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Arithmetic.Mixing;

[Description("~A17C0D2E/5A1F8C739D02E64B")]
internal static class BitMixing
{
	[Description("~F4C2A91D/90I0/0")]
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static long MixLongXor(long value, uint seed, int index, uint key)
	{
		return value ^ HashLongPrimary(seed, index, key);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static long HashLongPrimary(uint seed, int index, uint key)
	{
		return (long)HashLongCore(seed, index, key, 1398100037u);
	}

	[Description("~F4C2A91D/90I1/0")]
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int MixIntXor(int value, uint seed, int index, uint key)
	{
		return value ^ HashIntPrimary(seed, index, key);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int HashIntPrimary(uint seed, int index, uint key)
	{
		int num = (int)(seed ^ key) ^ (index * -2048144789) ^ 1129270867;
		int num2 = num ^ (num >>> 16);
		int num3 = num2 ^ (num2 << 7);
		// Masking with 0x3FFF keeps the result in 0..16383, so MixIntXor only ever changes the low
		// 14 bits of its value.
		return (num3 ^ (num3 >>> 11)) & 0x3FFF;
	}

	[Description("~F4C2A91D/90I2/0")]
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static long MixLongAltXor(long value, uint seed, int index, uint key)
	{
		return value ^ HashLongSecondary(seed, index, key);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static long HashLongSecondary(uint seed, int index, uint key)
	{
		return (long)HashLongCore(seed, index, key, 1128680535u);
	}

	[Description("~F4C2A91D/90I3/0")]
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static long OppositeSignComplement(int first, int second)
	{
		bool num = first < 0;
		// Two negative operands or two non-negative ones give -1. Otherwise the negative operand n
		// gives -n - 1, so (-5, 3) gives 4. Widening to long before negating keeps int.MinValue
		// from overflowing.
		if (num == (second < 0))
		{
			return -1L;
		}
		int num2 = (num ? first : second);
		return -(long)num2 - 1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong HashLongCore(uint seed, int index, uint key, uint salt)
	{
		uint num = seed ^ key ^ (uint)(index * -1640531527) ^ salt;
		num ^= num >> 16;
		num ^= num << 5;
		int num2 = (int)(seed + salt) + ((int)key << 1) ^ (index * -1028477387);
		int num3 = num2 ^ (num2 << 13);
		// The upper 32 bits come from the second scramble chain and the lower 32 bits from the
		// first. The uint-to-ulong cast zero-extends, so the two halves never overlap.
		return ((ulong)(uint)(num3 ^ (num3 >>> 17))) << 32 | num;
	}
}
