using System;
using System.IO;
using System.Linq;
using Arithmetic;
using Core.ArrayElements;
using Core.BitMixing;
using Core.Layout;
using ExceptionHandling;
using FlagCodec;
using Filtering;
using Handling;
using Hashing.Spans;
using InstructionClassification;
using InstructionEncoding;
using Internal.DynamicCallSites;
using Internal.HashingHelpers;
using Internal.PackedPositions;
using Ranges;
using RunTables;
using Xunit;

namespace Security.Tests.Internal
{
    public class RuntimeTests
    {
        /// <summary>
        /// Opcode 255 with the given encoding and operands, read for each of the five slots 0 to 4.
        /// </summary>
        private static HashSeedOption[] Slots(long encoding, int operand1 = 1, int operand2 = 2, int operand3 = 3) =>
            Enumerable.Range(0, 5).Select(slot => InstructionClassifier.GetOperandKind(new LayoutBox(255, encoding, 0, operand1, operand2, operand3), slot)).ToArray();

        [Fact]
        public void ExtendedOperandsAreReadThroughTheEncoder()
        {
            const HashSeedOption R = HashSeedOption.Register, N = HashSeedOption.None;
            // Kind 0 with condition 3 uses slots 0 and 2; the special kind-1 form with condition 1 uses 2 and 3.
            Assert.Equal(new[] { R, N, R, N, N }, Slots(InstructionEncoder.EncodeImmediateForm(false, 0, false, 3)));
            Assert.Equal(new[] { R, N, R, R, N }, Slots(InstructionEncoder.EncodeFixedPair(false, 1, 1)));
            // A negated count in the operands wins over the encoding: its condition picks slot 1 or 3.
            Assert.Equal(new[] { R, R, N, N, N }, Slots(0, operand1: 9, operand2: 0, operand3: InstructionEncoder.EncodeNegatedCount(0, false, 0)));
            Assert.Equal(new[] { R, N, N, R, N }, Slots(0, operand1: 0, operand2: InstructionEncoder.EncodeNegatedCount(0, false, 2), operand3: 5));
            // Only a word carrying the extra field has a fifth operand.
            long loadStore = InstructionEncoder.EncodeLoadStore(false, 1, 2, 3, false, 0, 7);
            Assert.Equal(new[] { R, R, R, R, R }, Slots(loadStore));
            // Slot 4's value, 7, comes from the encoding itself; all four operands are zero here.
            Assert.Equal(7, InstructionClassifier.GetOperandValue(new LayoutBox(255, loadStore, 0, 0, 0, 0), 4));
            // A word without the extra field has no slot-4 value, so reading it is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => InstructionClassifier.GetOperandValue(new LayoutBox(255, 0x80000000L, 0, 0, 0, 0), 4));
            // An encoding the classifier cannot decode throws instead of yielding None kinds.
            Assert.Throws<InvalidDataException>(() => Slots(0x10000L));
            // Plain opcodes use their tables; 254 reads the tag, 17 the primitive byte of the encoding.
            Assert.Equal(HashSeedOption.Constant, InstructionClassifier.GetOperandKind(new LayoutBox(254, HashUtilities.Encode(3), 0, 0, 0, 0), 1));
            Assert.Equal(HashSeedOption.Register, InstructionClassifier.GetOperandKind(new LayoutBox(17, 2, 0, 0, 0, 0), 1));
            Assert.Equal(HashSeedOption.Immediate, InstructionClassifier.GetOperandKind(new LayoutBox(17, 2, 0, 0, 0, 0), 0));
            // Slots run 0 to 4 only.
            Assert.Throws<ArgumentOutOfRangeException>(() => InstructionClassifier.GetOperandKind(new LayoutBox(17, 2, 0, 0, 0, 0), 5));
        }

        [Fact]
        public void ExceptionClausesAreLookedUpByPosition()
        {
            var arithmetic = new ExceptionRegion(0, ClauseKind.Catch, ExceptionFilterKind.Arithmetic, 0, 1);
            var prefix = new ExceptionRegion(2, ClauseKind.LongPrefix, ExceptionFilterKind.All, 3, 4);
            var rows = new[] { new[] { arithmetic }, new[] { arithmetic }, new ExceptionRegion[0], new[] { prefix }, new[] { arithmetic } };
            // Equal neighbouring rows collapse, so only two distinct rows are stored: the
            // arithmetic one and the prefix one.
            RunTable table = RunTable.FromEnumerable(5, rows);
            Assert.Equal(2, table.GetSymbolRows().Length);
            // Each segment reads as start, length, row: positions 0–1 and 4 use row 0, position 3
            // uses row 1, and the empty position 2 has no segment.
            Assert.Equal(new[] { new Geometry.Coordinate(0, 2, 0), new Geometry.Coordinate(3, 1, 1), new Geometry.Coordinate(4, 1, 0) }, table.GetSegments());
            Assert.Empty(table.GetRowAt(2));
            Assert.Equal(prefix, table.GetRowAt(3).Single());
            Assert.Equal(arithmetic, table.GetRowAt(4).Single());
            Assert.True(table.ContainsSpecial());
            // Enumeration gives one entry per position, empty ones included.
            Assert.Equal(5, table.Count());
            Assert.Throws<ArgumentOutOfRangeException>(() => table.GetRowAt(5));
            // A declared length of 4 cannot hold five rows.
            Assert.Throws<ArgumentException>(() => RunTable.FromEnumerable(4, rows));
            var twoRows = new[] { new[] { arithmetic }, new[] { prefix } };
            // Both calls pass segments that do not agree with the two rows, which is refused as
            // InvalidDataException.
            Assert.Throws<InvalidDataException>(() => RunTable.FromArrays(5, twoRows, new[] { new Geometry.Coordinate(0, 2, 0), new Geometry.Coordinate(1, 1, 1) }));
            Assert.Throws<InvalidDataException>(() => RunTable.FromArrays(5, twoRows, new[] { new Geometry.Coordinate(0, 2, 0) }));

            Assert.True(arithmetic.Matches(new DivideByZeroException(), new object[0]));
            Assert.False(arithmetic.Matches(new InvalidOperationException(), new object[0]));
            // The prefix clause matches no exception here, not even a plain Exception.
            Assert.False(prefix.Matches(new Exception(), new object[0]));
            object[] handles = { typeof(IOException).TypeHandle };
            // A TypeHandle filter also matches derived types, but only when typeIndex points into
            // the handles.
            Assert.True(new ExceptionRegion(0, ClauseKind.Catch, ExceptionFilterKind.TypeHandle, 0, 1, typeIndex: 0).Matches(new FileNotFoundException(), handles));
            Assert.False(new ExceptionRegion(0, ClauseKind.Catch, ExceptionFilterKind.TypeHandle, 0, 1).Matches(new FileNotFoundException(), handles));
        }

        [Fact]
        public void ArithmeticHandlersWrapAndMasksRoundTrip()
        {
            // Arithmetic wraps unchecked: MaxValue + 1 is MinValue, and negating MinValue gives
            // MinValue.
            Assert.Equal(int.MinValue, PrimitiveOperators.AddInt32(int.MaxValue, 1));
            Assert.Equal(long.MinValue, PrimitiveOperators.NegateInt64(long.MinValue));
            // The shift count keeps its low five bits: 33 & 31 = 1, so 1 << 1 = 2.
            Assert.Equal(2, PrimitiveOperators.ShiftLeftInt32(1, 33));
            // −8 is 0xFFFFFFF8; a logical shift right by 1 gives 0x7FFFFFFC = 2147483644.
            Assert.Equal(2147483644, PrimitiveOperators.ShiftRightUnsignedInt32(-8, 1));
            // Compared unsigned, −1 is the maximum value: not below 0 in 32 bits, and above 0 in
            // 64 bits.
            Assert.False(PrimitiveOperators.LessThanUInt32(-1, 0));
            Assert.True(PrimitiveOperators.LessThanUInt64(0, -1));

            // With the same three keys XorLong is its own inverse; changing one key or using
            // XorWide changes the output.
            Assert.Equal(123456789L, BitMixer.XorLong(BitMixer.XorLong(123456789L, 7u, 3, 11u), 7u, 3, 11u));
            Assert.NotEqual(BitMixer.XorLong(0, 7u, 3, 11u), BitMixer.XorLong(0, 7u, 4, 11u));
            Assert.NotEqual(BitMixer.XorLong(0, 7u, 3, 11u), BitMixer.XorWide(0, 7u, 3, 11u));
            // XorInt changes at most the low 14 bits: outside 0x3FFF the input −1 survives.
            Assert.Equal(0, (BitMixer.XorInt(-1, 7u, 3, 11u) ^ -1) & ~0x3FFF);
            Assert.Equal(2L, BitMixer.OppositeSignComplement(5, -3));
            Assert.Equal(-1L, BitMixer.OppositeSignComplement(5, 3));

            var bytes = new byte[1];
            // A byte keeps 300 mod 256 = 44, and the returned value is the stored element.
            Assert.Equal(44, ArrayElementAccess.WriteElementFromLong(bytes, 0, 300, PrimitiveKind.Byte));
            Assert.Equal(44, bytes[0]);
            var words = new uint[1];
            // A stored uint.MaxValue reads back through the long path sign-extended, as −1.
            Assert.Equal(-1, ArrayElementAccess.WriteElementFromLong(words, 0, 0xFFFFFFFFL, PrimitiveKind.UInt32));
            Assert.Equal(uint.MaxValue, words[0]);
            Assert.Equal(-1, ArrayElementAccess.ReadElementAsLong(words, 0, PrimitiveKind.UInt32));
            var days = new DayOfWeek[1];
            // An enum array is written through its underlying Int32 kind: 3 becomes Wednesday.
            ArrayElementAccess.WriteElementFromLong(days, 0, 3, PrimitiveKind.Int32);
            Assert.Equal(DayOfWeek.Wednesday, days[0]);
            var singles = new[] { 1.5f };
            // A float read as a long and written back keeps its value.
            ArrayElementAccess.WriteElementFromLong(singles, 0, ArrayElementAccess.ReadElementAsLong(singles, 0, PrimitiveKind.Single), PrimitiveKind.Single);
            Assert.Equal(1.5f, singles[0]);
        }

        [Fact]
        public void PackedFieldsKeepTheirBits()
        {
            // Encode(5, 2) is 29 and decodes to tag 5 and index 2; an encoding without an index
            // decodes to −1.
            Assert.Equal(29L, HashUtilities.Encode(5, 2));
            Assert.Equal((5, 2), (HashUtilities.DecodeTag(29), HashUtilities.DecodeIndex(29)));
            Assert.Equal(-1, HashUtilities.DecodeIndex(HashUtilities.Encode(5)));
            Assert.Equal(new[] { 0, 0, 7, 15 }, new[] { 0, 1, 8, 9 }.Select(HashUtilities.GetLineMask));
            Assert.NotEqual(HashUtilities.ComputeHash64(1, 1), HashUtilities.ComputeHash64(1, 2));

            Assert.Equal(227, HeaderCodec.PackHeader((NumericKind)3, (AddressMode)2, true, true));
            Assert.True(HeaderCodec.IsValidHeader(227));
            // Not every packing is valid: address mode 3 or numeric kind 5 fails IsValidHeader.
            Assert.False(HeaderCodec.IsValidHeader(HeaderCodec.PackHeader((NumericKind)3, (AddressMode)3, false, false)));
            Assert.False(HeaderCodec.IsValidHeader(HeaderCodec.PackHeader((NumericKind)5, 0, true, false)));

            // Slot 12 sits at the low end of the second word and slot 13 five bits above it: (29
            // << 5) | 1 = 929. Unset slots read 0.
            PackedSlotSet slots = default(PackedSlotSet).WithSlot(13, 29).WithSlot(12, 1);
            Assert.Equal((1, 29, 0), (slots.GetSlot(12), slots.GetSlot(13), slots.GetSlot(1)));
            Assert.Equal((29UL << 5) | 1, slots.GetSecondWord());
            Assert.Throws<ArgumentOutOfRangeException>(() => slots.WithSlot(30, 0));
        }

        [Fact]
        public void CallSitesCheckMasksAndPickTheRegisterBank()
        {
            // Gives first key × 10, plus 1 when the second argument's value is the receiver.
            ReceiverTwoArgLongDelegate call = (receiver, first, second) => first.GetKey() * 10 + (second.GetValue() == receiver ? 1 : 0);
            // The masks are checked against the argument count: bit 2 lies beyond two arguments,
            // and masks 1 and 1 claim one argument for both banks.
            Assert.Throws<ArgumentOutOfRangeException>(() => new DynamicCallSite(call, default, 2, primitiveArguments: 4));
            Assert.Throws<ArgumentOutOfRangeException>(() => new DynamicCallSite(call, default, 2, primitiveArguments: 1, referenceArguments: 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new DynamicCallSite(call, default, 3, referenceArguments: 6, flag: 6));
            Assert.Equal(4, new DynamicCallSite(call, default, 3, referenceArguments: 6, flag: 4).GetBitFlag());
            // A set primitive bit reads the long bank, a clear one the reference bank.
            var site = new DynamicCallSite(call, default, 2, primitiveArguments: 1);
            string receiver = "r";
            // Index 2 in the long bank gives 7 and index 0 in the reference bank gives the
            // receiver, so 7 × 10 + 1 = 71.
            Assert.Equal(71, site.InvokeBindLong(receiver, new RandomSource(new long[] { 0, 0, 7 }), new object[] { receiver }, new IntRange(0, 0, 0, new[] { 2, 0 })));
            // A six-argument site has no span-long invoker.
            Assert.Throws<InvalidProgramException>(() => new DynamicCallSite(call, default, 6).InvokeSpanLong(null, new long[6]));
        }
    }
}
