/*
 * Packs up to thirty five-bit values into three 64-bit words next to two counters stored as index
 * plus one, wraps a delegate together with bitmasks that describe how its arguments are read, and
 * supplies small array, key-packing and hash-folding helpers. DelegateCallSite gets its arguments
 * in one of three ways: from a span of longs, from register arrays, or as ready-made holder arrays
 * passed straight through. On the register path, the site's register list maps each argument index
 * to a register, and constantBits decides whether that register is read from valueRegisters as a
 * long or from referenceRegisters as an object. BitPackedSlots values reach the delegates
 * unchanged through the holder-array calls. KeyPacking stores a three-bit tag under an index
 * shifted by one, so the default index of -1 packs to the bare tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using App.IndexShuffle;
using App.Text;
using ArgumentCallDelegates;
using ExceptionClauses;
using Hashing;
using InvokeDelegates;
using LongCallDelegates;
using Model.BitPacking;

namespace Model.BitPacking
{
    /// <summary>
    /// Value type that the slot methods copy rather than mutate. payload0 holds slots 0 to 11,
    /// payload1 holds slots 12 to 23 and payload2 holds slots 24 to 29, with each slot five bits
    /// wide at offset (slot % 12) * 5. Twelve slots use bits 0 to 59, so the top four bits of each
    /// word are never written by slot methods.
    /// </summary>
    [Description("~A17C0D2E/01827D44400667C2")]
    internal struct BitPackedSlots : IEquatable<BitPackedSlots>
    {
        private ulong payload0;
        private ulong payload1;
        private ulong payload2;
        /// <summary>
        /// currentFrameIndex and currentBasicBlockIndex hold an index plus one, as Incremented
        /// writes them, so a default instance with zeros reads back -1 from GetMajorIndex and
        /// GetMinorIndex.
        /// </summary>
        private int currentFrameIndex;
        private int currentBasicBlockIndex;

        /// <summary>
        /// Stores major and minor exactly as given, without adding one, so a caller passing raw
        /// indices here gets values one lower from GetMajorIndex and GetMinorIndex.
        /// </summary>
        public BitPackedSlots(ulong firstBits, ulong secondBits, ulong thirdBits, int major, int minor)
        {
            Bootstrap.RuntimeGuard.Trace();
            this.payload0 = firstBits;
            this.payload1 = secondBits;
            this.payload2 = thirdBits;
            this.currentFrameIndex = major;
            this.currentBasicBlockIndex = minor;
        }

        public ulong GetFirstBits()
        {
            return this.payload0;
        }

        public void SetFirstBits(ulong value)
        {
            this.payload0 = value;
        }

        public ulong GetSecondBits()
        {
            return this.payload1;
        }

        public void SetSecondBits(ulong value)
        {
            this.payload1 = value;
        }

        public ulong GetThirdBits()
        {
            return this.payload2;
        }

        public void SetThirdBits(ulong value)
        {
            this.payload2 = value;
        }

        public int GetMajor()
        {
            return this.currentFrameIndex;
        }

        public void SetMajor(int value)
        {
            this.currentFrameIndex = value;
        }

        public int GetMinor()
        {
            return this.currentBasicBlockIndex;
        }

        public void SetMinor(int value)
        {
            this.currentBasicBlockIndex = value;
        }

        /// <summary>
        /// Returns a modified copy and leaves this instance as it was. Example: slot 14 gives
        /// wordIndex 1 and bitOffset 2 * 5 = 10, so the mask is 31 &lt;&lt; 10 = 0x7C00. Value 7
        /// becomes 0x1C00, which replaces bits 10 to 14 of payload1.
        /// </summary>
        internal BitPackedSlots WithSlotValue(int slot, int value)
        {
            // The unsigned comparison also rejects negative slot or value in one test. Values 30
            // and 31 would fit in five bits but are still refused.
            if ((uint)slot >= 30u || (uint)value >= 30u)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30163));
            }

            int wordIndex = slot / 12;
            int bitOffset = slot % 12 * 5;
            ulong mask = 31UL << bitOffset;
            ulong bits = (ulong)value << bitOffset;
            switch (wordIndex)
            {
                case 0:
                {
                    // Copying first means the setter below changes only the returned value. The
                    // mask is cleared before ORing so that old bits in the slot do not survive.
                    BitPackedSlots updated = this;
                    updated.SetFirstBits((GetFirstBits() & ~mask) | bits);
                    return updated;
                }
                case 1:
                {
                    BitPackedSlots updated = this;
                    updated.SetSecondBits((GetSecondBits() & ~mask) | bits);
                    return updated;
                }
                // Because slot is below 30, slot / 12 can only be 0, 1 or 2, so this branch
                // handles exactly slots 24 to 29.
                default:
                {
                    BitPackedSlots updated = this;
                    updated.SetThirdBits((GetThirdBits() & ~mask) | bits);
                    return updated;
                }
            }
        }

        /// <summary>
        /// Uses the same word and offset layout as WithSlotValue and returns 0 to 31. A slot that
        /// was never written reads 0. Example: slot 25 selects payload2 at offset 5 and returns
        /// bits 5 to 9. Words supplied through the constructor or setters can yield 30 or 31.
        /// </summary>
        public int GetSlotValue(int slot)
        {
            if ((uint)slot >= 30u)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30163));
            }

            int bitOffset = slot % 12 * 5;
            ulong word;
            switch (slot / 12)
            {
                case 0:
                    word = GetFirstBits();
                    break;
                case 1:
                    word = GetSecondBits();
                    break;
                default:
                    word = GetThirdBits();
                    break;
            }

            return (int)(word >> bitOffset & 31UL);
        }

        /// <summary>
        /// majorIndex must be 0 to 29 and minorIndex non-negative. Each is stored plus one, so
        /// GetMajorIndex and GetMinorIndex return exactly the arguments given, and the three
        /// payload words are carried over unchanged.
        /// </summary>
        internal BitPackedSlots Incremented(int majorIndex, int minorIndex)
        {
            if ((uint)majorIndex >= 30u || minorIndex < 0)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30163));
            }

            BitPackedSlots updated = this;
            updated.SetMajor(majorIndex + 1);
            updated.SetMinor(minorIndex + 1);
            return updated;
        }

        /// <summary>
        /// Undoes the plus-one storage, so a major of 0 yields -1.
        /// </summary>
        [Description("~B84F16D3/2D7A04C19E58B63F")]
        public int GetMajorIndex()
        {
            return this.GetMajor() - 1;
        }

        [Description("~B84F16D3/7C139A5E40D826BF")]
        public int GetMinorIndex()
        {
            return this.GetMinor() - 1;
        }

        /// <summary>
        /// Returns fixed text from NumberText.FormatInt, whatever the field values are.
        /// </summary>
        public override string ToString()
        {
            return NumberText.FormatInt(30222);
        }

        public static bool operator !=(BitPackedSlots left, BitPackedSlots right)
        {
            return !(left == right);
        }

        public static bool operator ==(BitPackedSlots left, BitPackedSlots right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Combines the same five fields that Equals compares, in field order, multiplying by
        /// -1521134295 between steps, so equal instances hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            return (((EqualityComparer<ulong>.Default.GetHashCode(this.payload0) * -1521134295 + EqualityComparer<ulong>.Default.GetHashCode(this.payload1)) * -1521134295 + EqualityComparer<ulong>.Default.GetHashCode(this.payload2)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.currentFrameIndex)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.currentBasicBlockIndex);
        }

        public override bool Equals(object obj)
        {
            if (obj is BitPackedSlots other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Compares the raw words, so two instances that agree on every slot still differ if the
        /// unused top bits of a word differ.
        /// </summary>
        public bool Equals(BitPackedSlots other)
        {
            if (EqualityComparer<ulong>.Default.Equals(this.payload0, other.payload0)
                && EqualityComparer<ulong>.Default.Equals(this.payload1, other.payload1)
                && EqualityComparer<ulong>.Default.Equals(this.payload2, other.payload2)
                && EqualityComparer<int>.Default.Equals(this.currentFrameIndex, other.currentFrameIndex))
            {
                return EqualityComparer<int>.Default.Equals(this.currentBasicBlockIndex, other.currentBasicBlockIndex);
            }

            return false;
        }

        /// <summary>
        /// Yields the stored major and minor (index plus one), not the values returned by
        /// GetMajorIndex and GetMinorIndex.
        /// </summary>
        public void Deconstruct(out ulong firstBits, out ulong secondBits, out ulong thirdBits, out int major, out int minor)
        {
            firstBits = this.GetFirstBits();
            secondBits = this.GetSecondBits();
            thirdBits = this.GetThirdBits();
            major = this.GetMajor();
            minor = this.GetMinor();
        }
    }
}

namespace Runtime.DelegateCalls
{
    /// <summary>
    /// Each Invoke method casts the stored delegate to one specific delegate type, so calling a
    /// method that does not match the delegate's real type throws InvalidCastException.
    /// </summary>
    [Description("~A17C0D2E/050591E69DA726AA")]
    internal sealed class DelegateCallSite
    {
        private readonly Delegate callDelegate;

        private readonly CallMode signature;

        private readonly int argumentCount;

        /// <summary>
        /// Bit i set means ReadArgument takes argument i from referenceRegisters. Bit i clear means
        /// it reads a long from valueRegisters.
        /// </summary>
        private readonly int constantBits;

        /// <summary>
        /// Bits must lie below argumentCount and must not overlap constantBits. The invoke methods
        /// here do not read this field.
        /// </summary>
        private readonly int byRefBits;

        /// <summary>
        /// Either zero or a single bit that is also set in byRefBits.
        /// </summary>
        private readonly int returnBit;

        private readonly bool isOverflowChecked;

        private readonly bool usesCustomBinder;

        /// <summary>
        /// argumentCount may be 0 to 30, and (1 &lt;&lt; argumentCount) - 1 is the mask of valid
        /// argument bits. Example: with argumentCount 3 the mask is 0b111, so constantBits 0b1000
        /// is rejected. byRefBits 0b011 with constantBits 0b001 is also rejected because the two
        /// masks overlap.
        /// </summary>
        public DelegateCallSite(Delegate callDelegate, CallMode signature, int argumentCount, int constantBits = 0, int byRefBits = 0, bool isOverflowChecked = false, bool usesCustomBinder = false, int returnBit = 0)
        {
            Bootstrap.RuntimeGuard.Trace();
            Guards.ArgumentCheck.NotNull<Delegate>(callDelegate, NumberText.FormatInt(30212));
            if ((uint)argumentCount > 30u)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30162));
            }

            if ((constantBits & ~((1 << argumentCount) - 1)) != 0)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30196));
            }

            if ((byRefBits & ~((1 << argumentCount) - 1)) != 0 || (byRefBits & constantBits) != 0)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30183));
            }

            // returnBit & (returnBit - 1) clears the lowest set bit, so a nonzero result means
            // more than one bit is set. Example: 0b010 passes and 0b110 fails. A returnBit outside
            // byRefBits fails first.
            if ((returnBit & ~byRefBits) != 0 || returnBit != 0 && (returnBit & returnBit - 1) != 0)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30215));
            }

            this.callDelegate = callDelegate;
            this.signature = signature;
            this.argumentCount = argumentCount;
            this.constantBits = constantBits;
            this.byRefBits = byRefBits;
            this.returnBit = returnBit;
            this.isOverflowChecked = isOverflowChecked;
            this.usesCustomBinder = usesCustomBinder;
        }

        internal Delegate GetDelegate()
        {
            return callDelegate;
        }

        internal CallMode GetSignature()
        {
            return signature;
        }

        internal int GetArgumentCount()
        {
            return argumentCount;
        }

        internal int GetConstantBits()
        {
            return constantBits;
        }

        internal int GetByRefBits()
        {
            return byRefBits;
        }

        internal int GetReturnBit()
        {
            return returnBit;
        }

        internal bool GetIsOverflowChecked()
        {
            return isOverflowChecked;
        }

        internal bool GetUsesCustomBinder()
        {
            return usesCustomBinder;
        }

        /// <summary>
        /// Hands the caller's holders and slots to the delegate unchanged, without going through
        /// ReadArgument.
        /// </summary>
        internal long InvokeWithArgsLong(object receiver, CallArgumentTypes.ArgumentHolder[] arguments, BitPackedSlots slots)
        {
            return ((ArgumentsLongCall)GetDelegate()).Invoke(receiver, arguments, slots);
        }

        internal object InvokeWithArgsObject(object receiver, CallArgumentTypes.ArgumentHolder[] arguments, BitPackedSlots slots)
        {
            return ((ArgumentsObjectCall)GetDelegate()).Invoke(receiver, arguments, slots);
        }

        /// <summary>
        /// The receiver is passed by reference, so the delegate can replace the caller's object.
        /// The arguments are gathered into a new holder array first.
        /// </summary>
        internal long InvokeRefLong(ref object receiver, HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            return ((RefArgumentsLongCall)GetDelegate()).Invoke(ref receiver, ReadArguments(valueRegisters, referenceRegisters, site));
        }

        internal object InvokeRefObject(ref object receiver, HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            return ((RefArgumentsObjectCall)GetDelegate()).Invoke(ref receiver, ReadArguments(valueRegisters, referenceRegisters, site));
        }

        internal long InvokeReceiverLong(object receiver, HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            return ((ArgumentArrayCall)GetDelegate()).Invoke(receiver, ReadArguments(valueRegisters, referenceRegisters, site));
        }

        internal object InvokeReceiverObject(object receiver, HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            return ((ReferenceAccessorDelegate)GetDelegate()).Invoke(receiver, ReadArguments(valueRegisters, referenceRegisters, site));
        }

        /// <summary>
        /// argumentCount selects a delegate type of that arity, from 0 to 5. The span must hold at
        /// least that many longs, and constantBits is not consulted here. Counts 6 to 30 are
        /// accepted by the constructor but throw InvalidProgramException on this path.
        /// </summary>
        internal long InvokeSpanLong(object receiver, ReadOnlySpan<long> arguments)
        {
            long result;
            switch (GetArgumentCount())
            {
                case 0:
                    result = ((ValueArgAccessor0)GetDelegate()).Invoke(receiver);
                    break;
                case 1:
                    result = ((ValueArgAccessor1)GetDelegate()).Invoke(receiver, arguments[0]);
                    break;
                case 2:
                    result = ((ValueArgAccessor2)GetDelegate()).Invoke(receiver, arguments[0], arguments[1]);
                    break;
                case 3:
                    result = ((ValueArgAccessor3)GetDelegate()).Invoke(receiver, arguments[0], arguments[1], arguments[2]);
                    break;
                case 4:
                    result = ((LongCallWithFourArgs)GetDelegate()).Invoke(receiver, arguments[0], arguments[1], arguments[2], arguments[3]);
                    break;
                case 5:
                    result = ((ValueArgAccessor5)GetDelegate()).Invoke(receiver, arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
                    break;
                default:
                    throw new InvalidProgramException(NumberText.FormatInt(30027));
            }

            return result;
        }

        /// <summary>
        /// Same arity dispatch as InvokeSpanLong, but for delegates that return an object.
        /// </summary>
        internal object InvokeSpanObject(object receiver, ReadOnlySpan<long> arguments)
        {
            object result;
            switch (GetArgumentCount())
            {
                case 0:
                    result = ((ObjectReturnAccessor0)GetDelegate()).Invoke(receiver);
                    break;
                case 1:
                    result = ((ObjectReturnAccessor1)GetDelegate()).Invoke(receiver, arguments[0]);
                    break;
                case 2:
                    result = ((ObjectReturnAccessor2)GetDelegate()).Invoke(receiver, arguments[0], arguments[1]);
                    break;
                case 3:
                    result = ((ObjectReturnAccessor3)GetDelegate()).Invoke(receiver, arguments[0], arguments[1], arguments[2]);
                    break;
                case 4:
                    result = ((InvokeObjectFourArgs)GetDelegate()).Invoke(receiver, arguments[0], arguments[1], arguments[2], arguments[3]);
                    break;
                case 5:
                    result = ((ObjectReturnAccessor5)GetDelegate()).Invoke(receiver, arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
                    break;
                default:
                    throw new InvalidProgramException(NumberText.FormatInt(30027));
            }

            return result;
        }

        /// <summary>
        /// C# evaluates call arguments left to right, so registers are read in argument order 0, 1,
        /// 2 and so on. Counts above 5 throw InvalidProgramException.
        /// </summary>
        internal long InvokeRegistersLong(object receiver, HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            long result;
            switch (GetArgumentCount())
            {
                case 0:
                    result = ((RefArgAccessor0)GetDelegate()).Invoke(receiver);
                    break;
                case 1:
                    result = ((RefArgAccessor1)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site));
                    break;
                case 2:
                    result = ((RefArgAccessor2)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site));
                    break;
                case 3:
                    result = ((RefArgAccessor3)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site), ReadArgument(2, valueRegisters, referenceRegisters, site));
                    break;
                case 4:
                    result = ((RefArgAccessor4)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site), ReadArgument(2, valueRegisters, referenceRegisters, site), ReadArgument(3, valueRegisters, referenceRegisters, site));
                    break;
                case 5:
                    result = ((RefArgAccessor5)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site), ReadArgument(2, valueRegisters, referenceRegisters, site), ReadArgument(3, valueRegisters, referenceRegisters, site), ReadArgument(4, valueRegisters, referenceRegisters, site));
                    break;
                default:
                    throw new InvalidProgramException(NumberText.FormatInt(30065));
            }

            return result;
        }

        /// <summary>
        /// Object-returning counterpart of InvokeRegistersLong, with the same arity limit of five.
        /// </summary>
        internal object InvokeRegistersObject(object receiver, HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            object result;
            switch (GetArgumentCount())
            {
                case 0:
                    result = ((TypedArgAccessor0)GetDelegate()).Invoke(receiver);
                    break;
                case 1:
                    result = ((TypedArgAccessor1)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site));
                    break;
                case 2:
                    result = ((TypedArgAccessor2)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site));
                    break;
                case 3:
                    result = ((TypedArgAccessor3)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site), ReadArgument(2, valueRegisters, referenceRegisters, site));
                    break;
                case 4:
                    result = ((TypedArgAccessor4)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site), ReadArgument(2, valueRegisters, referenceRegisters, site), ReadArgument(3, valueRegisters, referenceRegisters, site));
                    break;
                case 5:
                    result = ((TypedArgAccessor5)GetDelegate()).Invoke(receiver, ReadArgument(0, valueRegisters, referenceRegisters, site), ReadArgument(1, valueRegisters, referenceRegisters, site), ReadArgument(2, valueRegisters, referenceRegisters, site), ReadArgument(3, valueRegisters, referenceRegisters, site), ReadArgument(4, valueRegisters, referenceRegisters, site));
                    break;
                default:
                    throw new InvalidProgramException(NumberText.FormatInt(30065));
            }

            return result;
        }

        /// <summary>
        /// site.GetArgumentRegisters() maps the argument index to a register index. Each holder
        /// fills exactly one side: the long with a null object, or 0 with the object. Example: with
        /// constantBits 0b10, argument 1 is read from referenceRegisters and argument 0 from
        /// valueRegisters.
        /// </summary>
        private CallArgumentTypes.ArgumentHolder ReadArgument(int index, HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            int registerIndex = site.GetArgumentRegisters()[index];
            if ((GetConstantBits() & 1 << index) == 0)
            {
                return new CallArgumentTypes.ArgumentHolder(valueRegisters.GetLongAt(registerIndex), null);
            }

            return new CallArgumentTypes.ArgumentHolder(0L, referenceRegisters[registerIndex]);
        }

        private CallArgumentTypes.ArgumentHolder[] ReadArguments(HashMixer valueRegisters, object[] referenceRegisters, FieldRecord site)
        {
            // The array length equals argumentCount, so zero arguments give an empty array. This
            // path has no limit of five and handles any count the constructor allowed.
            CallArgumentTypes.ArgumentHolder[] arr = new CallArgumentTypes.ArgumentHolder[GetArgumentCount()];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = this.ReadArgument(i, valueRegisters, referenceRegisters, site);
            }

            return arr;
        }
    }
}

namespace Support.Collections
{
    [Description("~A17C0D2E/CB0C76A189247F32")]
    internal static class ArrayUtilities
    {
        /// <summary>
        /// Returns the identity sequence 0 to count - 1. For example, 4 gives [0, 1, 2, 3] and 0
        /// gives an empty array. Negative counts throw.
        /// </summary>
        internal static int[] CreateSequence(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(NumberText.FormatInt(30169));
            }

            int[] arr = new int[count];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = i;
            }

            return arr;
        }

        /// <summary>
        /// Enumerates once and keeps every element, nulls included, in enumeration order.
        /// </summary>
        internal static object[] ToObjectArray(IEnumerable collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(NumberText.FormatInt(30210));
            }

            List<object> list = new List<object>();
            IEnumerator enumerator = collection.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    object item = enumerator.Current;
                    list.Add(item);
                }
            }
            finally
            {
                // Disposes the enumerator even when MoveNext or Current throws, matching what
                // foreach does.
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            return list.ToArray();
        }
    }
}

namespace Support.Hashing
{
    [Description("~A17C0D2E/31F0D6A287CE495B")]
    internal static class KeyPacking
    {
        /// <summary>
        /// Example: tag 5 with index 2 gives (3 &lt;&lt; 3) | 5 = 29. GetTag(29) returns 5, and
        /// GetIndex(29) returns 3 - 1 = 2. The default index -1 packs to the bare tag. Only tags 0
        /// to 7 survive the round trip, and index + 1 is overflow-checked, so int.MaxValue throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static long PackKey(int tag, int index = -1)
        {
            return checked((long)(index + 1) << 3 | (uint)tag);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Description("~D5E3A90B/54E91B2C7A603FD8")]
        internal static int GetTag(long key)
        {
            return (int)key & 7;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Description("~D5E3A90B/E70A3C19B5428D6F")]
        internal static int GetIndex(long key)
        {
            // The checked context makes OverflowException the outcome when the shifted key does
            // not fit in an int.
            return checked((int)(key >> 3) - 1);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong HashMix(ulong value, int seed)
        {
            // Forwards to PermutationMath.MixHash with a fixed zero argument, a default salt and a
            // fixed constant, so only value and seed vary.
            return PermutationMath.MixHash(value, seed, 0, default(HashSalt), 1128679252u);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Description("~E52A7C91/11")]
        internal static int MixHash(int hash, ulong value, int salt, int discriminator, int mask)
        {
            // The & operator binds tighter than ^, so the mask limits only the folded value. Bits
            // of hash outside the mask pass through unchanged.
            return hash ^ (int)FoldHash(value, salt, discriminator) & mask;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Description("~E52A7C91/12")]
        internal static int MixHashSecond(int hash, ulong value, int salt, int discriminator, int mask)
        {
            // XORing the salt with 0x60000000 changes its high bits, so the same value and salt
            // fold differently here than in MixHash.
            return MixHash(hash, value, unchecked((int)0x60000000u) ^ salt, discriminator, mask);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Description("~E52A7C91/13")]
        internal static int MixHashForHandler(int hash, ulong value, in ExceptionClause handler, bool flag, int mask)
        {
            // Builds the salt from the handler's start, try end and kind, each multiplied by its
            // own constant, and XORs the result with 0xA0000000. The bool becomes discriminator 0
            // or 1.
            return MixHash(hash, value, unchecked((int)0xA0000000u) ^ handler.GetHandlerStart() * 522133279 ^ handler.GetTryEnd() * 16843009 ^ (byte)handler.GetKind() * 286331153, flag ? 1 : 0, mask);
        }

        /// <summary>
        /// Smears the highest set bit of value - 1 into every lower bit and adds one. For example, 5
        /// gives 4, 7 and then 8, and 9 gives 8, 15 and then 16. Math.Max takes 0, 1 and negative
        /// input to 1.
        /// </summary>
        internal static int NextPowerOfTwo(int value)
        {
            int num = Math.Max(0, value - 1);
            // Because num is never negative after Math.Max, the unsigned shifts behave like
            // ordinary ones. An exact power keeps its value: 8 gives num 7, stays 7, and returns
            // 8.
            int num2 = num | (num >>> 1);
            int num3 = num2 | (num2 >>> 2);
            int num4 = num3 | (num3 >>> 4);
            int num5 = num4 | (num4 >>> 8);
            return (num5 | (num5 >>> 16)) + 1;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Description("~E52A7C91/14")]
        private static uint FoldHash(ulong value, int salt, int discriminator)
        {
            // XORs the low 32 bits with the high 32 bits after passing the high half through
            // Guards.ArgumentCheck.Rotate with 11.
            uint v = (uint)value ^ Guards.ArgumentCheck.Rotate((uint)(value >> 32), 11);
            // The + binds tighter than ^, so the scaled salt is added before the discriminator
            // term is XORed in. Using discriminator + 1 keeps discriminator 0 from zeroing that
            // term. The second Rotate argument is masked to the range 0 to 31.
            uint num = Guards.ArgumentCheck.Rotate(v + (uint)(salt * -1640531527) ^ (uint)((discriminator + 1) * -2048144789), (salt ^ discriminator) & 0x1F);
            // Folds the high 16 bits into the low 16, so a small mask in MixHash still sees bits
            // from the upper half.
            return num ^ (num >> 16);
        }
    }
}
