// The typed site delegates that DynamicCallSite casts its stored delegate to, each shaped by its
// call: the receiver (by ref where the call passes it so), then the arguments, then the result.
using Internal.PackedPositions;
using Pairs;

/// <summary>
/// The two array forms also take the slot set; the bound forms below take only receiver and
/// arguments.
/// </summary>
internal delegate long LongArgsSiteDelegate(object? receiver, TaggedValue[] arguments, PackedSlotSet slots);

internal delegate object? ObjectArgsSiteDelegate(object? receiver, TaggedValue[] arguments, PackedSlotSet slots);

/// <summary>
/// By ref, so a call through it can replace the receiver the caller holds; ArgumentArrayInvoker has
/// the same shape.
/// </summary>
internal delegate long RefLongSiteDelegate(ref object? receiver, TaggedValue[] arguments);

internal delegate long BoundLongSiteDelegate(object? receiver, TaggedValue[] arguments);

internal delegate object? BoundObjectSiteDelegate(object? receiver, TaggedValue[] arguments);

/// <summary>
/// From here to FiveArgObjectDelegate the arguments are raw longs; the Receiver forms take
/// TaggedValue.
/// </summary>
internal delegate long NoArgLongDelegate(object? receiver);

internal delegate long OneArgLongDelegate(object? receiver, long first);

internal delegate long ThreeArgLongDelegate(object? receiver, long first, long second, long third);

internal delegate long FiveArgLongDelegate(object? receiver, long first, long second, long third, long fourth, long fifth);

internal delegate object? OneArgObjectDelegate(object? receiver, long first);

internal delegate object? TwoArgObjectDelegate(object? receiver, long first, long second);

internal delegate object? ThreeArgObjectDelegate(object? receiver, long first, long second, long third);

internal delegate object? FiveArgObjectDelegate(object? receiver, long first, long second, long third, long fourth, long fifth);

internal delegate long ReceiverOneArgLongDelegate(object? receiver, TaggedValue first);

internal delegate long ReceiverTwoArgLongDelegate(object? receiver, TaggedValue first, TaggedValue second);

internal delegate long ReceiverThreeArgLongDelegate(object? receiver, TaggedValue first, TaggedValue second, TaggedValue third);

internal delegate long ReceiverFourArgLongDelegate(object? receiver, TaggedValue first, TaggedValue second, TaggedValue third, TaggedValue fourth);

/// <summary>
/// Same signature as ObjectGetter, as ReceiverLongGetter is to NoArgLongDelegate; delegate types
/// never convert on signature alone, so casting one to the other throws InvalidCastException.
/// </summary>
internal delegate object? ReceiverObjectGetter(object? receiver);

internal delegate object? ReceiverOneArgObjectDelegate(object? receiver, TaggedValue first);

internal delegate object? ReceiverFourArgObjectDelegate(object? receiver, TaggedValue first, TaggedValue second, TaggedValue third, TaggedValue fourth);

internal delegate object? ReceiverFiveArgObjectDelegate(object? receiver, TaggedValue first, TaggedValue second, TaggedValue third, TaggedValue fourth, TaggedValue fifth);

internal delegate long LongQuadHandler(object? receiver, long first, long second, long third, long fourth);

internal delegate object? ObjectGetter(object? receiver);

internal delegate object? ObjectQuadHandler(object? receiver, long first, long second, long third, long fourth);

internal delegate long ReceiverLongGetter(object? receiver);

internal delegate long LongPairHandler(object? receiver, long first, long second);

/// <summary>
/// Unlike LongPairHandler, its arguments are TaggedValue, not long.
/// </summary>
internal delegate object? ObjectPairHandler(object? receiver, TaggedValue first, TaggedValue second);

internal delegate long LongFiveArgHandler(object? receiver, TaggedValue first, TaggedValue second, TaggedValue third, TaggedValue fourth, TaggedValue fifth);

internal delegate object? ObjectTripleHandler(object? receiver, TaggedValue first, TaggedValue second, TaggedValue third);

internal delegate object? ArgumentArrayInvoker(ref object? receiver, TaggedValue[] arguments);

// The five kinds DependencyHolder stores and hands back. Nothing invokes them, so the code fixes
// only their names, not their parameters.
internal delegate void LengthArrayFactory();

internal delegate void IndexedElementGetter();

internal delegate void CallSource();

internal delegate void LoopSource();

internal delegate void TupleSource();
