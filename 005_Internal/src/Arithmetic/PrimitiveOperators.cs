/*
 * Wraps single C# operators on int and long (addition, subtraction, bitwise logic, negation,
 * shifts and comparisons) as static methods, with a non-zero test, a non-null test and identity
 * functions beside them. Each method keeps no state, calls no other member and evaluates one
 * expression on its arguments, so calls may come in any order and from any thread. Every method is
 * marked for aggressive inlining, a hint that lets the JIT put the bare operator in place of the
 * call.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Arithmetic {
	[global::System.ComponentModel.Description("~A17C0D2E/63D74C39A8F201BE")]
	internal static class PrimitiveOperators {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[global::System.ComponentModel.Description("~F4C2A91D/10A0/0")]
		internal static int AddInt32(int left, int right)
		{
			// Unless the build turns on checked arithmetic, overflow wraps instead of throwing,
			// e.g. int.MaxValue + 1 gives int.MinValue.
			return left + right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/10A1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int SubtractInt32(int left, int right)
		{
			// Wraps the same way on overflow: int.MinValue - 1 gives int.MaxValue.
			return left - right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/10A2/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int BitwiseAndInt32(int left, int right)
		{
			return left & right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/10A3/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int BitwiseOrInt32(int left, int right)
		{
			return left | right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/10A4/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int BitwiseXorInt32(int left, int right)
		{
			return left ^ right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/10A5/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int NegateInt32(int value)
		{
			// The negative range is one larger than the positive one, so negating int.MinValue has
			// no int result and, when unchecked, returns int.MinValue itself.
			return -value;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/10A6/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int BitwiseNotInt32(int value)
		{
			// Bitwise NOT equals -value - 1 in two's complement, e.g. ~5 is -6, and it never
			// overflows.
			return ~value;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/20B0/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long AddInt64(long left, long right)
		{
			// 64-bit twin of the Int32 addition: long.MaxValue + 1 wraps to long.MinValue when
			// unchecked.
			return left + right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/20B1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long SubtractInt64(long left, long right)
		{
			return left - right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/20B2/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long BitwiseAndInt64(long left, long right)
		{
			return left & right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/20B3/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long BitwiseOrInt64(long left, long right)
		{
			return left | right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/20B4/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long BitwiseXorInt64(long left, long right)
		{
			return left ^ right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/20B5/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long NegateInt64(long value)
		{
			// As with the Int32 version, negating long.MinValue returns long.MinValue when
			// unchecked.
			return -value;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/20B6/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long BitwiseNotInt64(long value)
		{
			return ~value;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/30C0/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int ShiftLeftInt32(int value, int count)
		{
			// C# uses only the low five bits of count for an int shift, so count 33 acts as 1 (1
			// << 33 is 2) and negative counts are masked too. Bits shifted past bit 31 are lost,
			// and the sign can flip: 1 << 31 is int.MinValue.
			return value << count;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/30C1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int ShiftRightInt32(int value, int count)
		{
			// Arithmetic shift: the sign bit is copied into the vacated bits, so -8 >> 1 is -4 and
			// -1 stays -1 for any count.
			return value >> count;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/30C2/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int ShiftRightUnsignedInt32(int value, int count)
		{
			// Logical shift: zeros fill the vacated high bits, so -1 >>> 28 is 15, while
			// non-negative values give the same result as >>.
			return value >>> count;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/40D0/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long ShiftLeftInt64(long value, int count)
		{
			// For a long shift only the low six bits of count are used, so count 65 acts as 1.
			return value << count;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/40D1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long ShiftRightInt64(long value, int count)
		{
			return value >> count;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/40D2/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long ShiftRightUnsignedInt64(long value, int count)
		{
			// Zero-filling shift on 64 bits: -1L >>> 60 is 15.
			return value >>> count;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/50E0/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool EqualsInt32(int left, int right)
		{
			return left == right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/50E1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool LessThanInt32(int left, int right)
		{
			return left < right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/50E2/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool LessThanUInt32(int left, int right)
		{
			// The casts keep the bits and reinterpret them as unsigned, so negative inputs rank
			// above every non-negative one: LessThanUInt32(5, -1) is true because -1 becomes
			// 4294967295.
			return (uint)left < (uint)right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/60F0/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool EqualsInt64(long left, long right)
		{
			return left == right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/60F1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool LessThanInt64(long left, long right)
		{
			return left < right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/60F2/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool LessThanUInt64(long left, long right)
		{
			// Same reinterpretation on 64 bits: -1L compares as ulong.MaxValue, so
			// LessThanUInt64(0, -1) is true.
			return (ulong)left < (ulong)right;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/70G0/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool IsNonZeroInt32(int value)
		{
			// Turns an int into a bool the C-style way: every value other than 0, negatives
			// included, counts as true.
			return value != 0;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/70G1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool IsNotNullObject(object value)
		{
			// With the parameter typed as object, != compares references and ignores any operator
			// overload on the runtime type.
			return value != null;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/80H0/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int IdentityInt32(int value)
		{
			// Returns its argument unchanged, so it can stand where an Int32 operation is required
			// but no change is wanted.
			return value;
		}
		[global::System.ComponentModel.Description("~F4C2A91D/80H1/0")]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long IdentityInt64(long value)
		{
			return value;
		}
	}
}
