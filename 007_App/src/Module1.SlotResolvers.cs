/*
 * Turns native memory slots back into the managed objects they stand for. Each slot's first eight
 * bytes hold a GCHandle value, and every resolver reads that value, rebuilds the GCHandle with
 * GCHandle.FromIntPtr and casts its Target to the managed type paired with that slot struct. Most
 * resolvers share the overloaded name ResolveHandleTarget, so the compiler picks the overload, and
 * with it the result type, from the pointer type the caller passes. ReleaseHandle frees the handle
 * held in a Block18 slot and zeroes the slot. ReleaseHandleIndirect hands a std.NativeSlot to
 * ReleaseNativeSlot. A slot can be resolved only while its handle is still allocated, that is,
 * before it is released.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using EvsValues.Values;

internal partial class Module1
{
	/// <summary>
	/// Marked SecuritySafeCritical, as is every resolver here, so transparent callers may invoke it
	/// even though its body dereferences a raw pointer. The RawBlock26 pointer type only selects
	/// this overload; nothing past the struct's first eight bytes is read.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe HandleNamespace32.HandleType32 ResolveHandleTarget(RawBlock26* slot)
	{
		// Reads the first 64 bits at the slot address as a long, whatever the size of RawBlock26.
		// In a 32-bit process the IntPtr constructor throws OverflowException if the stored value
		// does not fit in 32 bits.
		IntPtr intPtr = new IntPtr(*(long*)slot);
		// GCHandle.FromIntPtr throws InvalidOperationException when the stored value is zero, as
		// it is after ReleaseHandle has cleared a slot. If the target is null the cast returns
		// null; if it is some other type the cast throws InvalidCastException.
		return (HandleNamespace32.HandleType32)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// The slot struct numbers do not follow the handle type numbers (RawBlock44 yields
	/// HandleType34), so choose the overload by the pointer type, not by matching numbers.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe HandleNamespace34.HandleType34 ResolveHandleTarget(RawBlock44* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace34.HandleType34)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace35.HandleType35 ResolveHandleTarget(RawBlock99* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace35.HandleType35)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace36.HandleType36 ResolveHandleTarget(RawBlock34* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace36.HandleType36)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace37.HandleType37 ResolveHandleTarget(RawBlock33* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace37.HandleType37)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace38.HandleType38 ResolveHandleTarget(RawBlock36* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace38.HandleType38)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace39.HandleType39 ResolveHandleTarget(RawBlock35* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace39.HandleType39)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace40.HandleType40 ResolveHandleTarget(RawBlock66* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace40.HandleType40)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace41.HandleType41 ResolveHandleTarget(RawBlock65* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace41.HandleType41)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace42.HandleType42 ResolveHandleTarget(RawBlock47* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace42.HandleType42)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace43.HandleType43 ResolveHandleTarget(RawBlock49* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace43.HandleType43)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace44.HandleType44 ResolveHandleTarget(RawBlock48* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace44.HandleType44)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace45.HandleType45 ResolveHandleTarget(RawBlock103* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace45.HandleType45)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// Named for its result rather than overloaded, but it follows the same steps: the handle in
	/// the first eight bytes of the RawBlock102 slot must refer to a MinMaxChangeValue.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe MinMaxChangeValue ResolveMinMaxChangeValue(RawBlock102* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (MinMaxChangeValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace47.HandleType47 ResolveHandleTarget(RawBlock63* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace47.HandleType47)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace48.HandleType48 ResolveHandleTarget(RawBlock62* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace48.HandleType48)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace49.HandleType49 ResolveHandleTarget(RawBlock72* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace49.HandleType49)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace50.HandleType50 ResolveHandleTarget(RawBlock76* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace50.HandleType50)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe FootDefinitionValue ResolveFootDefinitionValue(RawBlock77* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (FootDefinitionValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace52.HandleType52 ResolveHandleTarget(RawBlock55* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace52.HandleType52)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace53.HandleType53 ResolveHandleTarget(RawBlock42* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace53.HandleType53)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace54.HandleType54 ResolveHandleTarget(RawBlock43* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace54.HandleType54)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace55.HandleType55 ResolveHandleTarget(RawBlock40* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace55.HandleType55)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace56.HandleType56 ResolveHandleTarget(RawBlock41* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace56.HandleType56)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace57.HandleType57 ResolveHandleTarget(RawBlock25* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace57.HandleType57)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// Block-prefixed slot structs are handled the same way as the RawBlock ones: only the leading
	/// eight bytes are read, so the rest of Block35 is neither read nor changed.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe HandleNamespace58.HandleType58 ResolveHandleTarget(Block35* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace58.HandleType58)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace59.HandleType59 ResolveHandleTarget(Block37* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace59.HandleType59)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace60.HandleType60 ResolveHandleTarget(RawBlock116* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace60.HandleType60)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace61.HandleType61 ResolveHandleTarget(Block36* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace61.HandleType61)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace62.HandleType62 ResolveHandleTarget(Block38* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace62.HandleType62)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace63.HandleType63 ResolveHandleTarget(Block25* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace63.HandleType63)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe SubsetValue ResolveSubsetValue(Block24* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (SubsetValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace65.HandleType65 ResolveHandleTarget(RawBlock80* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace65.HandleType65)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace66.HandleType66 ResolveHandleTarget(RawBlock79* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace66.HandleType66)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace67.HandleType67 ResolveHandleTarget(RawBlock88* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace67.HandleType67)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace68.HandleType68 ResolveHandleTarget(RawBlock89* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace68.HandleType68)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace69.HandleType69 ResolveHandleTarget(Block21* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace69.HandleType69)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace70.HandleType70 ResolveHandleTarget(Block22* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace70.HandleType70)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// HandleType71 appears twice, closed over double here and over int in the RawBlock13 overload.
	/// The two closed types are distinct, so a slot holding a HandleType71&lt;int&gt; handle that
	/// is passed in as RawBlock12 fails this cast with InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe HandleNamespace71.HandleType71<double> ResolveHandleTarget(RawBlock12* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace71.HandleType71<double>)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace72.HandleType72 ResolveHandleTarget(RawBlock91* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace72.HandleType72)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace73.HandleType73 ResolveHandleTarget(RawBlock90* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace73.HandleType73)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// Counterpart of the RawBlock12 overload for the int form; which of the two runs is decided
	/// only by the slot pointer type.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe HandleNamespace71.HandleType71<int> ResolveHandleTarget(RawBlock13* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace71.HandleType71<int>)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace74.HandleType74 ResolveHandleTarget(RawBlock97* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace74.HandleType74)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace75.HandleType75 ResolveHandleTarget(RawBlock27* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace75.HandleType75)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace76.HandleType76 ResolveHandleTarget(RawBlock29* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace76.HandleType76)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// LinkedChoiceValue and ChoiceValue each have their own slot struct and their own method, so
	/// each slot resolves only to the one type bound to its struct.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe LinkedChoiceValue ResolveLinkedChoiceValue(RawBlock94* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (LinkedChoiceValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ChoiceValue ResolveChoiceValue(RawBlock28* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ChoiceValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// Like every resolver, this only reads the slot and leaves the handle allocated, so a
	/// RawBlock95 slot can be resolved any number of times until it is released.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue01 ResolveHandleTarget(RawBlock95* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue01)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// HandleTargetType in HandleNamespace33 follows the same pattern; the result is whatever
	/// object was stored when the handle was allocated, cast to that type.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe HandleNamespace33.HandleTargetType ResolveHandleTarget(RawBlock78* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace33.HandleTargetType)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe HandleNamespace31.HandleType31 ResolveHandleTarget(Block23* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (HandleNamespace31.HandleType31)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue02 ResolveHandleTarget(RawBlock115* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue02)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe MultipleInputFilesValue ResolveMultipleInputFilesValue(RawBlock104* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (MultipleInputFilesValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue04 ResolveHandleTarget(RawBlock98* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue04)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue05 ResolveHandleTarget(RawBlock21* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue05)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe StringValue ResolveStringValue(Block20* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (StringValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue07 ResolveHandleTarget(Block19* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue07)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue08 ResolveHandleTarget(Block26* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue08)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue09 ResolveHandleTarget(Block42* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue09)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue10 ResolveHandleTarget(Block33* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue10)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue11 ResolveHandleTarget(Block34* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue11)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue12 ResolveHandleTarget(RawBlock81* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue12)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue13 ResolveHandleTarget(RawBlock114* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue13)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe CommandValue ResolveCommandValue(RawBlock32* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (CommandValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue15 ResolveHandleTarget(RawBlock113* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue15)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue16 ResolveHandleTarget(RawBlock58* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue16)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue17 ResolveHandleTarget(RawBlock57* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue17)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// PairRangeValue, RangedIntValue and RangedDoubleValue each have their own slot struct and
	/// method. Casting from object performs no conversion between them, so a RangedIntValue handle
	/// read through the RawBlock111 overload throws instead of yielding a converted number.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe PairRangeValue ResolvePairRangeValue(RawBlock108* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (PairRangeValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe RangedIntValue ResolveRangedIntValue(RawBlock112* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (RangedIntValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ManagedSlotValue20 ResolveHandleTarget(RawBlock68* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (ManagedSlotValue20)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe RangedDoubleValue ResolveRangedDoubleValue(RawBlock111* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (RangedDoubleValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	[SecuritySafeCritical]
	internal static unsafe TargetNamespace06.TargetType06 ResolveHandleTarget(Block40* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (TargetNamespace06.TargetType06)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// Last resolver; it returns the BoolValue object held by the handle and leaves the RawBlock24
	/// slot unchanged.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe BoolValue ResolveBoolValue(RawBlock24* slot)
	{
		IntPtr intPtr = new IntPtr(*(long*)slot);
		return (BoolValue)GCHandle.FromIntPtr(intPtr).Target;
	}

	/// <summary>
	/// Carries no security attribute and does no work of its own. It passes the std.NativeSlot
	/// pointer straight to ReleaseNativeSlot, so any freeing or clearing of that slot happens
	/// there.
	/// </summary>
	internal static unsafe void ReleaseHandleIndirect(std.NativeSlot* slot)
	{
		ReleaseNativeSlot(slot);
	}

	/// <summary>
	/// SecurityCritical, unlike the SafeCritical resolvers, so only critical code may call it.
	/// DebuggerStepThrough makes the debugger step over its body. Only Block18 slots are released
	/// here.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void ReleaseHandle(Block18* slot)
	{
		// Reads the handle value the same way the resolvers do, from the first eight bytes of the
		// slot.
		IntPtr intPtr = new IntPtr(*(long*)slot);
		// Free ends the handle, after which its target can be collected unless other references
		// keep it alive. The slot is then set to zero. A later ReleaseHandle on the same slot
		// therefore fails in FromIntPtr with InvalidOperationException instead of using a handle
		// value that no longer refers to anything.
		GCHandle.FromIntPtr(intPtr).Free();
		*(long*)slot = 0L;
	}
}
