/*
 * Packs instruction fields into a long bit word, reads them back, and checks whether a word fits
 * one of four layouts chosen by its low two bits. Each Encode method checks its argument ranges,
 * throws ArgumentOutOfRangeException on a bad one, and ORs fixed marker bits with shifted fields.
 * The Get and Has accessors pull the same fields out by mask and shift. IsValidEncoding accepts
 * the bit patterns those encoders produce. Kind-2 words are handed out complemented as negative
 * ints, and TryGetNegation and IsConditionMatch recover and test them; the selector switches at
 * the end reorder three ints.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace InstructionEncoding;

/// <summary>
/// Bit layout used throughout: bits 0-1 kind, 2 and 3 flags, 4-7 register A, 8-11 register B, 12-13
/// condition, 14 and 15 flags, 16-19 register C, 20 wide marker, 21 flag, 22-23 type field, 24-54
/// extra field, 55 extended marker; kind 0 also sets bit 31.
/// </summary>
[Description("~A17C0D2E/19E4A02B7C5D38F1")] internal static class InstructionEncoder
{
    internal static long EncodeImmediateForm(bool flagFour, int value, bool flagEight, int condition)
    {
	// The uint cast makes negative values fail the same test, so only 0-9 pass and the value fits
	// the four bits of the register A field.
	if ((uint)value >= 10u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30168));
	ValidateCondition(condition);
	// Kind 0 with bit 31 set; for example flagFour true, value 5, condition 2 gives 0x80000000 |
	// 0x4 | 0x50 | 0x2000 = 0x80002054.
	return 2147483648L | (flagFour ? 4L : 0L) | (flagEight ? 8L : 0L) | ((long)value << 4) | ((long)condition << 12);
    }

    internal static long EncodeLogicalForm(bool flagFour, int registerA, int registerB, bool flagEight, int condition)
    {
	ValidateRegister(registerA);
	ValidateRegister(registerB);
	ValidateCondition(condition);
	// Kind 1 without the bit 20 wide marker, so every field stays below bit 16, which is what the
	// non-wide kind-1 branch of IsValidEncoding requires.
	return (long)(1L | (flagFour ? 4L : 0L) | (flagEight ? 8L : 0L) | ((long)registerA << 4) | ((long)registerB << 8) | ((long)condition << 12));
    }

    internal static long EncodeWithOptionalIndex(bool flagFour, int registerA, int registerB, int registerC, bool flagEight, bool flagBit21, int typeField, int condition, int extra = -1)
    {
	ValidateRegister(registerA);
	ValidateRegister(registerB);
	ValidateRegister(registerC);
	ValidateCondition(condition);
	if ((uint)typeField > 3u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30213));
	// The extra field is tied to type 3: type 3 needs a non-negative extra, and any other type
	// must leave extra at its default of -1.
	if (typeField == 3)
	{
	    if (extra < 0) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30174));
	}
	else if (extra != -1) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30174));
	// 1048577 is 0x100001, kind 1 plus the bit 20 wide marker that HasWideFlag tests.
	long encoding = 1048577L;
	encoding |= (flagFour ? 4L : 0L);
	encoding |= (flagEight ? 8L : 0L);
	encoding |= (flagBit21 ? 2097152L : 0L);
	encoding |= (long)registerA << 4;
	encoding |= (long)registerB << 8;
	encoding |= (long)registerC << 16;
	encoding |= (long)typeField << 22;
	// Extra is written only for type 3, because IsValidEncoding rejects any nonzero extra bits in
	// a wide word whose type field is not 3.
	if (typeField == 3)
	{
	    // Any non-negative int has at most 31 bits, so the shifted value lands in bits 24-54 and
	    // never reaches the bit 55 extended marker.
	    encoding |= (long)extra << 24;
	}
	encoding |= (long)condition << 12;
	return encoding;
    }

    internal static long EncodeLoadStore(bool flagFour, int registerA, int registerB, int registerC, bool flagEight, int condition, int extra)
    {
	ValidateRegister(registerA);
	ValidateRegister(registerB);
	ValidateRegister(registerC);
	ValidateCondition(condition);
	if (extra < 0) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30173));
	// The constant is bit 55 plus 0x100001, so the result is an extended wide kind-1 word;
	// 0xC00000 forces type field 3 and bit 21 stays clear, the only combination IsValidEncoding
	// accepts with bit 55 set.
	return 36028797020012545L | (flagFour ? 4L : 0L) | (flagEight ? 8L : 0L) | ((long)registerA << 4) | ((long)registerB << 8) | ((long)registerC << 16) | 0xC00000L | ((long)extra << 24) | ((long)condition << 12);
    }

    internal static long EncodeFixedPair(bool flagFour, int registerA, int condition)
    {
	ValidateRegister(registerA);
	ValidateCondition(condition);
	// 0xF00 fills register B with 15, the value IsSpecialOne looks for, and kind-1 non-wide
	// validation allows 15 there as well as 0-8.
	return 1L | (flagFour ? 4L : 0L) | ((long)registerA << 4) | 0xF00L | ((long)condition << 12);
    }

    internal static long EncodeBranchForm(bool flagFour, int registerA, int condition)
    {
	// Register A is limited to 0 or 1 because the kind-3 branch without bit 14 rejects larger
	// values.
	if ((uint)registerA >= 2u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30192));
	ValidateCondition(condition);
	// Kind 3 with bit 14 clear and register B set to 15, the pattern IsSpecialThree matches.
	return 3L | (flagFour ? 4L : 0L) | ((long)registerA << 4) | 0xF00L | ((long)condition << 12);
    }

    internal static long EncodeFlaggedForm(bool flagFour, int registerB, int condition)
    {
	if ((uint)registerB >= 10u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30168));
	ValidateCondition(condition);
	// 16387 is 0x4003, kind 3 plus bit 14; 0xF0 sets register A to 15, so the word matches
	// IsSpecialThreeWide, and register B may be 0-9.
	return 16387L | (flagFour ? 4L : 0L) | 0xF0L | ((long)registerB << 8) | ((long)condition << 12);
    }

    internal static int EncodeNegatedCount(int registerA, bool flagEight, int condition)
    {
	ValidateRegister(registerA);
	// Condition here stops at 2, matching the kind-2 branch of IsValidEncoding; flagFour is absent
	// because that branch rejects bit 2.
	if ((uint)condition > 2u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30217));
	int encoding = 2 | (flagEight ? 8 : 0) | (registerA << 4) | (condition << 12);
	// Returns -encoding - 1, the bitwise complement, which is always negative; for register A 1,
	// condition 1, flagEight false the word is 2 | 16 | 4096 = 4114 and the result is -4115, which
	// TryGetNegation turns back into 4114.
	return checked(-encoding - 1);
    }

    internal static long EncodeNarrow(bool flagFour, int registerA, int registerB, bool flagEight, int condition)
    {
	if ((uint)registerA >= 2u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30216));
	ValidateRegister(registerB);
	ValidateCondition(condition);
	// Narrow and wide kind-3 words differ in bit 14 and in which register is limited: narrow
	// allows register A 0-1, wide allows register B 0-9.
	return PackKindThree(flagFour, registerA, registerB, flagEight, condition, flagBit14: false);
    }

    internal static long EncodeWide(bool flagFour, int registerA, int registerB, bool flagEight, int condition)
    {
	ValidateRegister(registerA);
	if ((uint)registerB >= 10u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30168));
	ValidateCondition(condition);
	return PackKindThree(flagFour, registerA, registerB, flagEight, condition, flagBit14: true);
    }

    internal static long EncodeScaledForm(bool flagFour, int registerA, int registerB, int registerC, bool flagEight, bool flagBit21, int condition)
    {
	if ((uint)registerA >= 2u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30216));
	ValidateRegister(registerB);
	if ((uint)registerC >= 10u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30168));
	ValidateCondition(condition);
	// 1048579 is 0x100003, kind 3 plus bit 20, the form IsKindThreeWithBit20 detects; register C
	// may be 0-9 and bits 22 and up stay clear.
	long encoding = 1048579L;
	encoding |= (flagFour ? 4L : 0L);
	encoding |= (flagEight ? 8L : 0L);
	encoding |= (flagBit21 ? 2097152L : 0L);
	encoding |= (long)registerA << 4;
	encoding |= (long)registerB << 8;
	encoding |= (long)registerC << 16;
	return encoding | ((long)condition << 12);
    }

    /// <summary>
    ///     Returns the primary opcode <c>[0..1]</c>   (0, 1, 2, or 3).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetKind(long encoding) => (int)encoding & 3;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool HasFlagFour(long encoding) => ((int)encoding & 4) != 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool HasFlagEight(long encoding) => ((int)encoding & 8) != 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetRegisterA(long encoding) => (int)(encoding >> 4) & 15;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetRegisterB(long encoding) => (int)(encoding >> 8) & 15;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetCondition(long encoding) => (int)(encoding >> 12) & 3;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool HasFlagBit14(long encoding) => ((int)encoding & 16384) != 0;

    /// <summary>
    /// The special predicates test the marker values the fixed-register encoders write: register B
    /// 15 for kinds 1 and 3 without bit 14, register A 15 for kind 3 with bit 14.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsSpecialOne(long encoding) => GetKind(encoding) == 1 && GetRegisterB(encoding) == 15;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsSpecialThree(long encoding) => GetKind(encoding) == 3 && !HasFlagBit14(encoding) && GetRegisterB(encoding) == 15;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsSpecialThreeWide(long encoding) => GetKind(encoding) == 3 && HasFlagBit14(encoding) && GetRegisterA(encoding) == 15;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool HasFlagBit15(long encoding) => ((int)encoding & 32768) != 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool HasWideFlag(long encoding) => GetKind(encoding) == 1 && (encoding & 0x100000L) != 0;

    /// <summary>
    /// Bit 55 counts as the extended flag only in a wide kind-1 word; elsewhere the bit is ignored
    /// here.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool HasExtendedFlag(long encoding) => HasWideFlag(encoding) && (encoding & 0x80000000000000L) != 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsKindThreeWithBit20(long encoding) => GetKind(encoding) == 3 && (encoding & 0x100000L) != 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetRegisterC(long encoding) => (int)(encoding >> 16) & 15;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool HasFlagBit21(long encoding) => (encoding & 0x200000L) != 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetTypeField(long encoding) => (int)((encoding & 0xC00000L) >> 22);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsTypeThreeEncoding(long encoding) => IsValidEncoding(encoding) && HasWideFlag(encoding) && GetTypeField(encoding) == 3;

    /// <summary>
    /// The field mask covers 31 bits, so the checked cast cannot overflow an int.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetExtraField(long encoding) => checked((int)((encoding & 0x7FFFFFFF000000L) >> 24));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long ClearExtraField(long encoding) => encoding & ~0x7FFFFFFF000000L;

    internal static long SetExtraField(long encoding, int value)
    {
	// Only a valid wide kind-1 word with type field 3 may carry an extra value, and the value must
	// be non-negative.
	if (!IsTypeThreeEncoding(encoding) || value < 0) throw new System.IO.InvalidDataException(App.Text.NumberText.FormatInt(30157));
	return ClearExtraField(encoding) | ((long)value << 24);
    }

    internal static long SetFlagBit15(long encoding)
    {
	// Bit 15 is a legal bit only in the kind-0 layout, so any other kind is refused.
	if (!IsValidEncoding(encoding) || GetKind(encoding) != 0) throw new System.IO.InvalidDataException(App.Text.NumberText.FormatInt(30155));
	return encoding | 0x8000L;
    }

    /// <summary>
    ///     Validates the normative structural layout for a compiled op.
    /// </summary>
    internal static bool IsValidEncoding(long encoding)
    {
	int kind = GetKind(encoding);
	int condition = GetCondition(encoding);
	switch (kind)
	{
	case 0:
	    {
		long lowBits = encoding & 0xFFFFL;
		// Besides bit 31, only bits 0-7, 12, 13 and 15 may be set (mask 0xB0FF), so register B,
		// bit 14 and the other high bits must be zero.
		if ((encoding & 0x80000000L) != 0L && (encoding & ~0x8000FFFFL) == 0L && (lowBits & ~0xB0FFL) == 0L && !HasFlagBit14(encoding) && GetRegisterA(encoding) < 10 && GetRegisterB(encoding) == 0)
		{
		    return condition <= 3;
		}
		return false;
	    }
	case 1:
	    if (HasWideFlag(encoding))
	    {
		// The mask 0xFFFFFFFFFF3FFF allows bits 0-13 and 16-55, which keeps bits 14, 15 and
		// everything above bit 55 clear.
		if ((encoding & ~0xFFFFFFFFFF3FFFL) == 0L && !HasFlagBit14(encoding) && !HasFlagBit15(encoding) && GetRegisterA(encoding) < 9 && GetRegisterB(encoding) < 9 && GetRegisterC(encoding) < 9 && GetTypeField(encoding) <= 3)
		{
		    // With bit 55 set, the word must have type field 3 and bit 21 clear, the shape
		    // EncodeLoadStore builds.
		    if (!HasExtendedFlag(encoding) || (GetTypeField(encoding) == 3 && !HasFlagBit21(encoding)))
		    {
			// A nonzero extra field is accepted only with type field 3.
			if (GetTypeField(encoding) == 3 || (encoding & 0x7FFFFFFF000000L) == 0L)
			{
			    return condition <= 3;
			}
		    }
		}
		return false;
	    }
	    // A non-wide kind-1 word must fit in 16 bits, with register B 0-8 or the 15 marker.
	    if (encoding >>> 16 == 0L && !HasFlagBit14(encoding) && !HasFlagBit15(encoding) && GetRegisterA(encoding) < 9)
	    {
		if (GetRegisterB(encoding) < 9 || GetRegisterB(encoding) == 15)
		{
		    return condition <= 3;
		}
	    }
	    return false;
	case 2:
	    // The mask 0x30FB allows kind, flagEight, register A and condition only, so register B and
	    // flagFour must be zero; the bits above 16 are not tested here.
	    if ((encoding & 0xFFFFL & ~0x30FBL) == 0L && !HasFlagFour(encoding) && !HasFlagBit14(encoding) && !HasFlagBit15(encoding) && GetRegisterA(encoding) < 9)
	    {
		return condition <= 2;
	    }
	    return false;
	case 3:
	    if (IsKindThreeWithBit20(encoding))
	    {
		// The mask 0x3F3FFF allows bits 0-13 and 16-21, the fields EncodeScaledForm writes.
		if ((encoding & ~0x3F3FFFL) == 0L && !HasFlagBit14(encoding) && !HasFlagBit15(encoding) && GetRegisterA(encoding) < 2 && GetRegisterB(encoding) < 9 && GetRegisterC(encoding) < 10)
		{
		    return condition <= 3;
		}
		return false;
	    }
	    if (encoding >>> 16 != 0L || condition > 3)
	    {
		return false;
	    }
	    if (HasFlagBit15(encoding))
	    {
		return false;
	    }
	    // Without bit 14 register A must be 0 or 1 and register B 0-8 or 15.
	    if (!HasFlagBit14(encoding))
	    {
		if (GetRegisterA(encoding) < 2)
		{
		    if (GetRegisterB(encoding) >= 9)
		    {
			return GetRegisterB(encoding) == 15;
		    }
		    return true;
		}
		return false;
	    }
	    // With bit 14 register A may be 0-8 or 15 and register B 0-9.
	    if (GetRegisterA(encoding) < 9 || GetRegisterA(encoding) == 15)
	    {
		return GetRegisterB(encoding) < 10;
	    }
	    return false;
	default:
	    return false;
	}
    }

    internal static bool TryEncodeNegated(int value, int left, int right, out long encoding)
    {
	// A negated word is present only when exactly one of left and right is negative; with both or
	// neither negative nothing is decoded.
	if (!TryGetNegation(left, right, out var negation))
	{
	    encoding = 0L;
	    return false;
	}
	// The out value keeps the decoded word even when the condition check that follows returns
	// false.
	encoding = negation;
	return IsConditionMatch(value, left, right, encoding);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool TryGetNegation(int left, int right, out int negation)
    {
	bool leftNegative = left < 0;
	bool rightNegative = right < 0;
	if (leftNegative == rightNegative)
	{
	    negation = 0;
	    return false;
	}
	int negative = (leftNegative ? left : right);
	checked
	{
	    // negative lies between int.MinValue and -1, so -negative - 1 lies between 0 and
	    // int.MaxValue and the checked cast does not throw.
	    negation = (int)(0L - negative - 1);
	    return true;
	}
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsConditionMatch(int value, int left, int right, long encoding)
    {
	if (!IsValidEncoding(encoding))
	{
	    return false;
	}
	if (GetKind(encoding) != 2)
	{
	    return false;
	}
	bool leftNegative = left < 0;
	bool rightNegative = right < 0;
	// Condition 0 needs right negative and left zero, 1 needs right negative and value zero, 2
	// needs left negative and value zero.
	return GetCondition(encoding) switch
	{
	    0 => rightNegative && left == 0, 
	    1 => rightNegative && value == 0, 
	    2 => leftNegative && value == 0, 
	    _ => false, 
	};
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsKindZero(int value, int left, int right, long encoding)
    {
	// value, left and right are not read; the result depends only on the encoding.
	if (IsValidEncoding(encoding))
	{
	    return GetKind(encoding) == 0;
	}
	return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void PermuteThree(int selector, int first, int second, int third, out int outFirst, out int outSecond, out int outThird)
    {
	// Selector 0 keeps the order, 1 rotates left, 2 rotates right, 3 swaps the first two; any
	// other selector throws InvalidProgramException.
	switch (selector)
	{
	case 0:
	    outFirst = first;
	    outSecond = second;
	    outThird = third;
	    break;
	case 1:
	    outFirst = second;
	    outSecond = third;
	    outThird = first;
	    break;
	case 2:
	    outFirst = third;
	    outSecond = first;
	    outThird = second;
	    break;
	case 3:
	    outFirst = second;
	    outSecond = first;
	    outThird = third;
	    break;
	default:
	    throw new System.InvalidProgramException();
	}
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void PermuteTwo(int selector, int first, int second, int third, out int outFirst, out int outSecond)
    {
	// Gives the first two outputs PermuteThree would give for the same selector.
	switch (selector)
	{
	case 0:
	    outFirst = first;
	    outSecond = second;
	    break;
	case 1:
	    outFirst = second;
	    outSecond = third;
	    break;
	case 2:
	    outFirst = third;
	    outSecond = first;
	    break;
	case 3:
	    outFirst = second;
	    outSecond = first;
	    break;
	default:
	    throw new System.InvalidProgramException();
	}
    }

    /// <summary>
    /// Selector 3 returns first, the same as selector 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int SelectFourWay(int selector, int first, int second, int third) => selector switch
    {
	0 => first, 
	1 => second, 
	2 => third, 
	3 => first, 
	_ => throw new System.InvalidProgramException(), 
    };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int SelectThreeWay(int selector, int first, int second, int third) => selector switch
    {
	0 => first, 
	1 => second, 
	2 => third, 
	_ => throw new System.InvalidProgramException(), 
    };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void PermuteFourA(int selector, int first, int second, int third, out int outFirst, out int outSecond)
    {
	// Selector 0 gives (first, second), 1 (second, first), 2 (second, third), 3 (third, first).
	switch (selector)
	{
	case 0:
	    outFirst = first;
	    outSecond = second;
	    break;
	case 1:
	    outFirst = second;
	    outSecond = first;
	    break;
	case 2:
	    outFirst = second;
	    outSecond = third;
	    break;
	case 3:
	    outFirst = third;
	    outSecond = first;
	    break;
	default:
	    throw new System.InvalidProgramException();
	}
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void PermuteFourB(int selector, int first, int second, int third, out int outFirst, out int outSecond)
    {
	// Same mapping as PermuteFourA.
	switch (selector)
	{
	case 0:
	    outFirst = first;
	    outSecond = second;
	    break;
	case 1:
	    outFirst = second;
	    outSecond = first;
	    break;
	case 2:
	    outFirst = second;
	    outSecond = third;
	    break;
	case 3:
	    outFirst = third;
	    outSecond = first;
	    break;
	default:
	    throw new System.InvalidProgramException();
	}
    }

    private static long PackKindThree(bool flagFour, int registerA, int registerB, bool flagEight, int condition, bool flagBit14)
    {
	// Starts at kind 3; callers have already range-checked the registers and condition.
	long encoding = 3L;
	encoding |= (flagFour ? 4L : 0L);
	encoding |= (flagEight ? 8L : 0L);
	encoding |= (long)registerA << 4;
	encoding |= (long)registerB << 8;
	encoding |= (long)condition << 12;
	return encoding | (flagBit14 ? 16384L : 0L);
    }

    private static void ValidateRegister(int register)
    {
	// The uint cast sends negative registers past 9 too, so only 0-8 pass.
	if ((uint)register >= 9u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30192));
    }

    private static void ValidateCondition(int condition)
    {
	// Conditions 0-3 are the values the two-bit field at bits 12-13 can hold.
	if ((uint)condition > 3u) throw new System.ArgumentOutOfRangeException(App.Text.NumberText.FormatInt(30217));
    }
}
