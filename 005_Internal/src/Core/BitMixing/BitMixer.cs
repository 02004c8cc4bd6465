/*
 * Builds masks from a seed, a position and a key, then XORs them into values. Applying the same
 * mask twice gives back the original. The long variants use MixCore with two different salt
 * constants. XorInt uses MixIntA, which keeps only 14 bits, so only bits 0–13 of the int can
 * change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Core.BitMixing
{
	[Description("~A17C0D2E/5A1F8C739D02E64B")]
	internal static class BitMixer
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Description("~F4C2A91D/90I0/0")]
		internal static long XorLong( long value, uint seed, int position, uint key )
		{
			return value ^ MixLongA( seed, position, key );
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Description("~F4C2A91D/90I1/0")]
		internal static int XorInt( int value, uint seed, int position, uint key )
		{
			return value ^ MixIntA( seed, position, key );
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Description("~F4C2A91D/90I2/0")]
		internal static long XorWide( long value, uint seed, int position, uint key )
		{
			return value ^ MixLongB( seed, position, key );
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Description("~F4C2A91D/90I3/0")]
		internal static long OppositeSignComplement( int first, int second )
		{
			bool firstNegative = first < 0;
			bool secondNegative = second < 0;
			if (firstNegative == secondNegative)
				return -1L;

			int negative =
				firstNegative
				? first
				: second;
			return -(long)negative - 1L;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long MixLongA( uint seed, int position, uint key )
		{
			// The cast to long keeps the bit pattern, so a high bit of 1 gives a negative result.
			return (long)MixCore( seed, position, key, 0x53555045 );
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long MixLongB( uint seed, int position, uint key )
		{
			return (long)MixCore( seed, position, key, 0x43464C57 );
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int MixIntA( uint seed, int position, uint key )
		{

			unchecked
			{
				int z = (int)seed;
				z ^= (int)key;
				z ^= position * (int)0x85EBCA6B;
				z ^= 0x434F4E53;
				z ^= z >>> 16;
				z ^= z << 7;
				z ^= z >>> 11;
				// The mask limits the result to 0..16383.
				return z & 0x3FFF;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong MixCore( uint seed, int position, uint key, uint salt )
		{

			unchecked
			{
				uint low = seed ^ key ^ (uint)(position * -0x61C88647) ^ salt;
				low ^= low >> 16;
				low ^= low << 5;
				// Addition binds tighter than XOR here, so (seed + salt) + (key << 1) is XORed
				// with the scaled position.
				int high = (int)(seed + salt) + ((int)key << 1) ^ position * -0x3D4D51CB;
				high ^= high << 13;
				high ^= high >>> 17;
				// The high half fills bits 32–63 and the low half fills bits 0–31.
				return ((ulong)(uint)high << 32) | low;
			}
		}

	}
}
