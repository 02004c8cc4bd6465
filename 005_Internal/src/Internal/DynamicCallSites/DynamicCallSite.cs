/*
 * Holds one delegate with its binder kind, argument count and argument bit masks, and offers
 * several invoke paths that each reinterpret that delegate with Unsafe.As as one fixed delegate
 * type. The constructor checks the count and masks once, and every invoke method then relies on
 * them through the getters. The span and bind paths pick the delegate shape from the stored
 * argument count. The register-bank paths turn each argument position into a register slot and
 * read it from the numeric or the reference bank, as the primitive mask says. Unsafe.As does no
 * runtime type check, so callers must use the invoke method whose delegate shape matches the
 * stored delegate.
 */
using System;
using System.Runtime.CompilerServices;

namespace Internal.DynamicCallSites;

/// <summary>
/// Immutable adapter descriptor that binds one dynamic-API kind to a path-specific
/// strongly typed callsite delegate together with its runtime binder.
/// </summary>
[System.ComponentModel.Description("~A17C0D2E/050591E69DA726AA")]
internal sealed class DynamicCallSite
{
    /// <summary>
    /// Stored as the base Delegate type; each invoke method casts it to the shape it expects
    /// instead of calling it dynamically.
    /// </summary>
    private readonly Delegate invoker;
    
    private readonly CallSiteKinds.BinderKind binder;
    
    /// <summary>
    /// The constructor limits this to 0..30, but the span and bind invoke paths only handle 0 to 5
    /// and throw InvalidProgramException for larger counts.
    /// </summary>
    private readonly int argumentCount;
    
    /// <summary>
    /// Bit i set means argument i is read as an Int64 from the numeric register bank; only bits
    /// below argumentCount may be set.
    /// </summary>
    private readonly int primitiveMask;
    
    /// <summary>
    /// Kept disjoint from primitiveMask and limited to bits below argumentCount; ResolveArgument
    /// does not read it and treats any clear primitive bit as a reference argument.
    /// </summary>
    private readonly int referenceMask;
    
    /// <summary>
    /// Either zero or exactly one bit, and that bit must also be set in referenceMask.
    /// </summary>
    private readonly int bitFlag;
    
    private readonly bool hasByRefResult;
    
    private readonly bool auxiliaryFlag;
    
    /// <summary>
    /// Materialises an adapter from an invoker delegate, operation kind, argument count and
    /// argument masks.
    /// </summary>
    public DynamicCallSite(Delegate invokerDelegate, CallSiteKinds.BinderKind binderKind, int count, int primitiveArguments = 0, int referenceArguments = 0, bool byRefResult = false, bool auxiliary = false, int flag = 0)
    {
        // The delegate is null-checked before the masks, so a null delegate fails first whatever
        // the other arguments are.
        Core.Buffers.BufferHelpers.ThrowIfNull(invokerDelegate, Text.Formatting.IntFormatter.Format(30212));
        // The unsigned cast turns negative counts into huge values, so a single comparison rejects
        // both negative counts and counts above 30.
        if ((uint)count > 30u)
        {
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30162));
        }
        
        // Validate mask consistency so a faulty adapter fails here instead of
        // silently routing the wrong register slot into the dynamic binder at runtime.
        if ((primitiveArguments & ~((1 << count) - 1)) != 0)
        {
            // (1 << count) - 1 is the set of allowed argument bits; for count 3 it is 0b111, so a
            // primitive mask of 0b1010 has bit 3 outside it and throws.
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30196));
        }
        
        // Reference bits must also lie below count and must not overlap primitive bits; for
        // example, primitive 0b01 with reference 0b11 shares bit 0 and throws.
        if ((referenceArguments & ~((1 << count) - 1)) != 0 || (referenceArguments & primitiveArguments) != 0)
        {
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30183));
        }
        
        // flag & ~referenceArguments catches bits outside the reference mask, and flag & (flag -
        // 1) clears the lowest set bit, so it is non-zero only when two or more bits are set. With
        // reference 0b110, a flag of 0b100 passes but 0b110 fails.
        if ((flag & ~referenceArguments) != 0 || (flag != 0 && (flag & (flag - 1)) != 0))
        {
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30215));
        }
        
        invoker = invokerDelegate;
        binder = binderKind;
        argumentCount = count;
        primitiveMask = primitiveArguments;
        referenceMask = referenceArguments;
        bitFlag = flag;
        hasByRefResult = byRefResult;
        auxiliaryFlag = auxiliary;
    }
    
    /// <summary>
    /// The invoke methods read state through these getters rather than through the fields.
    /// </summary>
    internal Delegate GetDelegate() { return invoker; }
    internal CallSiteKinds.BinderKind GetBinder() { return binder; }
    internal int GetArgumentCount() { return argumentCount; }
    internal int GetPrimitiveMask() { return primitiveMask; }
    internal int GetReferenceMask() { return referenceMask; }
    internal int GetBitFlag() { return bitFlag; }
    internal bool GetHasByRefResult() { return hasByRefResult; }
    internal bool GetAuxiliaryFlag() { return auxiliaryFlag; }
    
    /// <summary>
    /// Performs an untyped InvokeMethod using argument data already boxed at the
    /// call site, forwarding the arguments and slot set to the site delegate.
    /// </summary>
    internal long InvokeLongResult(object? receiver, Pairs.TaggedValue[] arguments, Internal.PackedPositions.PackedSlotSet slots)
    {
        // The pre-built argument array and slot set go straight to the delegate; nothing here
        // compares arguments.Length with the stored count.
        LongArgsSiteDelegate handler = Unsafe.As<LongArgsSiteDelegate>(GetDelegate());
        return handler(receiver, arguments, slots);
    }
    
    /// <summary>
    /// Invokes a value-returning untyped callsite delegate, returning the boxed result as an object.
    /// </summary>
    internal object? InvokeObjectResult(object? receiver, Pairs.TaggedValue[] arguments, Internal.PackedPositions.PackedSlotSet slots)
    {
        // Same pass-through as InvokeLongResult, but the delegate shape returns an object.
        ObjectArgsSiteDelegate handler = Unsafe.As<ObjectArgsSiteDelegate>(GetDelegate());
        return handler(receiver, arguments, slots);
    }
    
    /// <summary>
    /// Performs an explicit reference-general-return InvokeMemberOrContainer with a by-ref receiver
    /// and arguments resolved from the register banks.
    /// </summary>
    internal long InvokeRefLong(ref object? receiver, Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        // The receiver is passed by ref, so the delegate can replace it and the caller sees the
        // new reference after the call.
        RefLongSiteDelegate handler = Unsafe.As<RefLongSiteDelegate>(GetDelegate());
        return handler(ref receiver, ResolveArguments(longRegisters, referenceRegisters, argumentSlots));
    }
    
    /// <summary>
    /// Performs an explicit reference-typed General-Return InvokeMemberOrContainer with a by-ref
    /// receiver and resolved arguments.
    /// </summary>
    internal object? InvokeRefObject(ref object? receiver, Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        // Same shape as InvokeRefLong except for the object result; the argument array is built
        // anew on every call.
        ArgumentArrayInvoker handler = Unsafe.As<ArgumentArrayInvoker>(GetDelegate());
        return handler(ref receiver, ResolveArguments(longRegisters, referenceRegisters, argumentSlots));
    }
    
    /// <summary>
    /// Performs an explicit reference-general-return InvokeMemberOrContainer with arguments
    /// resolved from the register banks.
    /// </summary>
    internal long InvokeBoundLong(object? receiver, Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        // Unlike the InvokeRef paths, the receiver goes by value, so any change the delegate makes
        // to it is not seen by the caller.
        BoundLongSiteDelegate handler = Unsafe.As<BoundLongSiteDelegate>(GetDelegate());
        return handler(receiver, ResolveArguments(longRegisters, referenceRegisters, argumentSlots));
    }
    
    /// <summary>
    /// Performs an explicit reference-typed InvokeMemberOrContainer, returning the boxed result as an object.
    /// </summary>
    internal object? InvokeBoundObject(object? receiver, Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        BoundObjectSiteDelegate handler = Unsafe.As<BoundObjectSiteDelegate>(GetDelegate());
        return handler(receiver, ResolveArguments(longRegisters, referenceRegisters, argumentSlots));
    }
    
    /// <summary>
    /// Performs an InvokeMethod with N plain Int64 arguments and a long result,
    /// dispatched by arity to match the exact delegate shape.
    /// </summary>
    internal long InvokeSpanLong(object? receiver, ReadOnlySpan<long> arguments)
    {
        long result;
        // The arity comes from the stored count, not from the span; a span shorter than the count
        // throws IndexOutOfRangeException on the first missing element.
        switch (GetArgumentCount())
        {
            case 0:
            {
                NoArgLongDelegate handler0 = Unsafe.As<NoArgLongDelegate>(GetDelegate());
                result = handler0(receiver);
                break;
            }
            
            case 1:
            {
                OneArgLongDelegate handler1 = Unsafe.As<OneArgLongDelegate>(GetDelegate());
                result = handler1(receiver, arguments[0]);
                break;
            }
            
            case 2:
            {
                LongPairHandler handler2 = Unsafe.As<LongPairHandler>(GetDelegate());
                result = handler2(receiver, arguments[0], arguments[1]);
                break;
            }
            
            case 3:
            {
                ThreeArgLongDelegate handler3 = Unsafe.As<ThreeArgLongDelegate>(GetDelegate());
                result = handler3(receiver, arguments[0], arguments[1], arguments[2]);
                break;
            }
            
            case 4:
            {
                LongQuadHandler handler4 = Unsafe.As<LongQuadHandler>(GetDelegate());
                result = handler4(receiver, arguments[0], arguments[1], arguments[2], arguments[3]);
                break;
            }
            
            case 5:
            {
                FiveArgLongDelegate handler5 = Unsafe.As<FiveArgLongDelegate>(GetDelegate());
                result = handler5(receiver, arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
                break;
            }
            
            // Counts 6 to 30 pass the constructor but end up here.
            default:
                throw new InvalidProgramException(Text.Formatting.IntFormatter.Format(30027));
        }
        
        return result;
    }
    
    /// <summary>
    /// Performs a raw untyped InvokeMethod with N plain Int64 arguments, returning the boxed result as an object.
    /// </summary>
    internal object? InvokeSpanObject(object? receiver, ReadOnlySpan<long> arguments)
    {
        object? result;
        // Mirrors InvokeSpanLong case for case, with delegate shapes that return object.
        switch (GetArgumentCount())
        {
            case 0:
            {
                ObjectGetter handler0 = Unsafe.As<ObjectGetter>(GetDelegate());
                result = handler0(receiver);
                break;
            }
            
            case 1:
            {
                OneArgObjectDelegate handler1 = Unsafe.As<OneArgObjectDelegate>(GetDelegate());
                result = handler1(receiver, arguments[0]);
                break;
            }
            
            case 2:
            {
                TwoArgObjectDelegate handler2 = Unsafe.As<TwoArgObjectDelegate>(GetDelegate());
                result = handler2(receiver, arguments[0], arguments[1]);
                break;
            }
            
            case 3:
            {
                ThreeArgObjectDelegate handler3 = Unsafe.As<ThreeArgObjectDelegate>(GetDelegate());
                result = handler3(receiver, arguments[0], arguments[1], arguments[2]);
                break;
            }
            
            case 4:
            {
                ObjectQuadHandler handler4 = Unsafe.As<ObjectQuadHandler>(GetDelegate());
                result = handler4(receiver, arguments[0], arguments[1], arguments[2], arguments[3]);
                break;
            }
            
            case 5:
            {
                FiveArgObjectDelegate handler5 = Unsafe.As<FiveArgObjectDelegate>(GetDelegate());
                result = handler5(receiver, arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
                break;
            }
            
            default:
                throw new InvalidProgramException(Text.Formatting.IntFormatter.Format(30027));
        }
        
        return result;
    }
    
    /// <summary>
    /// Performs an explicit reference-general-return InvokeMethod with N arguments resolved
    /// from the register banks.
    /// </summary>
    internal long InvokeBindLong(object? receiver, Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        long result;
        // Each argument is resolved on its own and passed as a separate parameter, so no array is
        // allocated, unlike the InvokeBound paths.
        switch (GetArgumentCount())
        {
            case 0:
            {
                ReceiverLongGetter handler0 = Unsafe.As<ReceiverLongGetter>(GetDelegate());
                result = handler0(receiver);
                break;
            }
            
            case 1:
            {
                ReceiverOneArgLongDelegate handler1 = Unsafe.As<ReceiverOneArgLongDelegate>(GetDelegate());
                // Argument 0 is looked up through argumentSlots and read from the bank chosen by
                // bit 0 of the primitive mask.
                result = handler1(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 2:
            {
                ReceiverTwoArgLongDelegate handler2 = Unsafe.As<ReceiverTwoArgLongDelegate>(GetDelegate());
                result = handler2(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 3:
            {
                ReceiverThreeArgLongDelegate handler3 = Unsafe.As<ReceiverThreeArgLongDelegate>(GetDelegate());
                result = handler3(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(2, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 4:
            {
                ReceiverFourArgLongDelegate handler4 = Unsafe.As<ReceiverFourArgLongDelegate>(GetDelegate());
                result = handler4(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(2, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(3, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 5:
            {
                LongFiveArgHandler handler5 = Unsafe.As<LongFiveArgHandler>(GetDelegate());
                result = handler5(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(2, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(3, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(4, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            // This path uses a different message from the span paths when the count is above five.
            default:
                throw new InvalidProgramException(Text.Formatting.IntFormatter.Format(30065));
        }
        
        return result;
    }
    
    /// <summary>
    /// Performs an explicit reference-typed InvokeMethod with receiver and N resolved arguments,
    /// returning the boxed result as an object.
    /// </summary>
    internal object? InvokeBindObject(object? receiver, Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        object? result;
        // Same dispatch as InvokeBindLong, with delegate shapes that return object.
        switch (GetArgumentCount())
        {
            case 0:
            {
                ReceiverObjectGetter handler0 = Unsafe.As<ReceiverObjectGetter>(GetDelegate());
                result = handler0(receiver);
                break;
            }
            
            case 1:
            {
                ReceiverOneArgObjectDelegate handler1 = Unsafe.As<ReceiverOneArgObjectDelegate>(GetDelegate());
                result = handler1(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 2:
            {
                ObjectPairHandler handler2 = Unsafe.As<ObjectPairHandler>(GetDelegate());
                result = handler2(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 3:
            {
                ObjectTripleHandler handler3 = Unsafe.As<ObjectTripleHandler>(GetDelegate());
                result = handler3(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(2, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 4:
            {
                ReceiverFourArgObjectDelegate handler4 = Unsafe.As<ReceiverFourArgObjectDelegate>(GetDelegate());
                result = handler4(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(2, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(3, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            case 5:
            {
                ReceiverFiveArgObjectDelegate handler5 = Unsafe.As<ReceiverFiveArgObjectDelegate>(GetDelegate());
                result = handler5(receiver, ResolveArgument(0, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(1, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(2, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(3, longRegisters, referenceRegisters, argumentSlots), ResolveArgument(4, longRegisters, referenceRegisters, argumentSlots));
                break;
            }
            
            default:
                throw new InvalidProgramException(Text.Formatting.IntFormatter.Format(30065));
        }
        
        return result;
    }
    
    /// <summary>
    /// Resolves one binder argument either as an inline Int64 from the register bank
    /// or as a boxed reference from the reference registers depending on <see cref="GetPrimitiveMask"/>.
    /// </summary>
    private Pairs.TaggedValue ResolveArgument(int index, Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        // The argument position indexes the slot list, which gives the register number. For
        // example, with slots [4, 7] and primitive mask 0b10, argument 0 reads
        // referenceRegisters[4] and argument 1 reads longRegisters.LoadLong(7).
        int slot = argumentSlots.GetItems()[index];
        // A set bit in the primitive mask means the value is read from the numeric bank; a clear
        // bit reads the object bank and leaves the numeric part zero.
        if ((GetPrimitiveMask() & (1 << index)) != 0)
        {
            // A numeric argument carries the loaded Int64 and a null object part.
            return new Pairs.TaggedValue(longRegisters.LoadLong(slot), null);
        }
        
        // Any argument whose primitive bit is clear reads the reference bank, whether or not its
        // reference-mask bit is set.
        return new Pairs.TaggedValue(0L, referenceRegisters[slot]);
    }
    
    /// <summary>
    /// Marshals every declared argument into a binder argument tuple array in declaration order.
    /// </summary>
    private Pairs.TaggedValue[] ResolveArguments(Hashing.Spans.RandomSource longRegisters, object?[] referenceRegisters, Ranges.IntRange argumentSlots)
    {
        // The array length equals the stored count, so a count of zero gives an empty array and
        // the delegate receives no arguments.
        Pairs.TaggedValue[] resolved = new Pairs.TaggedValue[GetArgumentCount()];
        for (int index = 0; index < resolved.Length; index = index + 1)
        {
            // Arguments are resolved in ascending index order, which matches the declaration order
            // the delegate expects.
            resolved[index] = ResolveArgument(index, longRegisters, referenceRegisters, argumentSlots);
        }
        
        return resolved;
    }
}
