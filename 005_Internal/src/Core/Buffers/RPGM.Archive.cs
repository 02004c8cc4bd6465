using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using Text.Formatting;


namespace Core.Buffers
{
    [Description(@"~A17C0D2E/FF546D498986679C")]
    internal static class BufferHelpers
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ThrowIfNull<T>(T value, string paramName) where T : class
        {
            if(value == (object)null)
            {
#pragma warning disable CA2208
                throw new ArgumentNullException(paramName);
#pragma warning restore CA2208
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static uint RotateLeft(uint value, int count)
        {
            // Masking the count keeps it in 0 to 31, so a negative count rotates right. A count of
            // 0 makes the right shift 32 & 31 = 0, which gives value | value = value.
            int t = count & 31;
            return ((value << t) | (value >> ((32 - t) & 31)));
        }

        internal static ulong ReadUInt64LittleEndian(byte[] buffer, int offset)
        {
            if(buffer == null)
            {
                throw new ArgumentNullException(IntFormatter.GetString(30166));
            }
            // The unsigned comparison rejects a negative offset and any offset that leaves fewer
            // than 8 bytes. With a buffer shorter than 8 bytes, Length - 8 is negative and turns
            // into a large unsigned value, but a negative offset still fails the check.
            if((uint)offset > (uint)(buffer.Length - 8))
            {
                throw new ArgumentOutOfRangeException(IntFormatter.GetString(30191));
            }
            // Byte 0 is least significant. Example: bytes 01 02 00 00 00 00 00 00 give 0x0201 =
            // 513.
            return (uint)((int)buffer[offset]) | ((ulong)(uint)((int)buffer[offset + 1]) << 8) | ((ulong)(uint)((int)buffer[offset + 2]) << 16) | ((ulong)(uint)((int)buffer[offset + 3]) << 24) | ((ulong)(uint)((int)buffer[offset + 4]) << 32) | ((ulong)(uint)((int)buffer[offset + 5]) << 40) | ((ulong)(uint)((int)buffer[offset + 6]) << 48) | ((ulong)(uint)((int)buffer[offset + 7]) << 56);
        }

        internal static bool IsByRefLike(Type type)
        {
           return type.IsByRefLike;
        }

        internal static BinaryReader CreateBinaryReader(Stream stream, Encoding encoding, bool leaveOpen)
        {
            return new BinaryReader(stream, encoding, leaveOpen);
        }

        internal static void RethrowPreservingStack(Exception exception)
        {
            // Rethrows the exception with its original stack trace preserved rather than
            // restarting the trace at this point.
            ExceptionDispatchInfo.Capture(exception).Throw();
        }

        /// <summary>
        /// Writes zero into every element. An empty span is left as it is.
        /// </summary>
        internal static void ClearSpan(Span<byte> span)
        {
            int s = 0;
            while (s < span.Length)
            {
                span[s] = 0;
                s++;
            }
        }

        internal static void Fill<T>(T[] array, T value)
        {
            FillRange<T>(array, value, 0, array.Length);
        }

        internal static void FillRange<T>(T[] array, T value, int start, int count)
        {
            // The checked addition throws OverflowException when start + count overflows. An index
            // out of range throws IndexOutOfRangeException, and by then the earlier elements have
            // already been written.
            int end = checked(start + count);
            for (int i = start; i < end; i++)
            {
                array[i] = value;
            }
        }

        internal static void ReadExactly(Stream stream, Span<byte> buffer)
        {
            int s = 0;
            // Stream.Read may return fewer bytes than requested, so the loop keeps reading until
            // the span is full. A return of 0 means the stream ended first. The bytes already
            // copied stay in the buffer when that exception is thrown. An empty span returns
            // without reading.
            while (s != buffer.Length)
            {
                int t = stream.Read(buffer.Slice(s));
                if (t == 0)
                {
                    throw new EndOfStreamException();
                }
                s += t;
            }
        }

        internal static void CopyStream(Stream source, Stream destination)
        {
            if (source == null)
            {
                throw new ArgumentNullException(IntFormatter.GetString(30210));
            }
            if (destination == null)
            {
                throw new ArgumentNullException(IntFormatter.GetString(30171));
            }
            // 81920 bytes stays below the 85000-byte large object heap threshold. The stream is
            // copied from its current position to the end, and neither stream is flushed or
            // rewound.
            byte[] t = new byte[81920];
            int read;
            while ((read = source.Read(t, 0, t.Length)) != 0)
            {
                destination.Write(t, 0, read);
            }
            // The buffer is cleared so copied data does not linger in the array. This step is
            // skipped if Read or Write throws.
            Array.Clear(t, 0, t.Length);
        }
    }
}
namespace StateModel
{
    [Description(@"~A17C0D2E/D73E0921964264C0")]
    internal struct ChunkState : IEquatable<ChunkState>
    {
        private OperandKind source;

        private int position;

        private PrimitiveKind node;

        private bool isComplete;

        private object payload;

        private int depth;

        private int index;

        private object tag;

        /// <summary>
        /// A depth or index of -1 is the default when no value is passed.
        /// </summary>
        public ChunkState(OperandKind source, int position, PrimitiveKind node, bool isComplete = false, object payload = null, int depth = -1, int index = -1, object tag = null)
        {
            Bootstrap.Initializer.EnsureLoaded();
            this.source = source;
            this.position = position;
            this.node = node;
            this.isComplete = isComplete;
            this.payload = payload;
            this.depth = depth;
            this.index = index;
            this.tag = tag;
        }

        public OperandKind GetSource()
        {
            return source;
        }

        public void SetSource(OperandKind o)
        {
            source = o;
        }

        public int GetPosition()
        {
            return position;
        }

        public void SetPosition(int o)
        {
            position = o;
        }

        public PrimitiveKind GetNode()
        {
            return node;
        }

        public void SetNode(PrimitiveKind o)
        {
            node = o;
        }

        public bool GetIsComplete()
        {
            return isComplete;
        }

        public void SetIsComplete(bool o)
        {
            isComplete = o;
        }

        public object GetPayload()
        {
            return payload;
        }

        public void SetPayload(object o)
        {
            payload = o;
        }

        public int GetDepth()
        {
            return depth;
        }

        public void SetDepth(int o)
        {
            depth = o;
        }

        public int GetIndex()
        {
            return index;
        }

        public void SetIndex(int o)
        {
            index = o;
        }

        public object GetTag()
        {
            return tag;
        }

        public void SetTag(object o)
        {
            tag = o;
        }

        public override string ToString()
        {
            return IntFormatter.GetString(30227);
        }

        /// <summary>
        /// Always returns false, so it adds no members to any output.
        /// </summary>
        private bool PrintMembers(StringBuilder o)
        {
            return false;
        }

        public static bool operator !=(ChunkState o, ChunkState s)
        {
            return !(o == s);
        }

        public static bool operator ==(ChunkState o, ChunkState s)
        {
            return o.Equals(s);
        }

        /// <summary>
        /// Must combine the same eight fields that Equals compares, so that equal states hash
        /// equally. Payload and tag use their own Equals and GetHashCode.
        /// </summary>
        public override int GetHashCode()
        {
            return ((((((EqualityComparer<OperandKind>.Default.GetHashCode(source) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(position)) * -1521134295 + EqualityComparer<PrimitiveKind>.Default.GetHashCode(node)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(isComplete)) * -1521134295 + EqualityComparer<object>.Default.GetHashCode(payload)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(depth)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(index)) * -1521134295 + EqualityComparer<object>.Default.GetHashCode(tag);
        }

        public override bool Equals(object o)
        {
            return o is ChunkState x && Equals(x);
        }

        public bool Equals(ChunkState o)
        {
            // Payload and tag are compared with object.Equals, so reference types without an
            // override only match when they are the same instance.
            if (EqualityComparer<OperandKind>.Default.Equals(source, o.source) && EqualityComparer<int>.Default.Equals(position, o.position) && EqualityComparer<PrimitiveKind>.Default.Equals(node, o.node) && EqualityComparer<bool>.Default.Equals(isComplete, o.isComplete) && EqualityComparer<object>.Default.Equals(payload, o.payload) && EqualityComparer<int>.Default.Equals(depth, o.depth) && EqualityComparer<int>.Default.Equals(index, o.index))
            {
                return EqualityComparer<object>.Default.Equals(tag, o.tag);
            }
            return false;
        }

        public void Deconstruct(out OperandKind source, out int position, out PrimitiveKind node, out bool isComplete, out object payload, out int depth, out int index, out object tag)
        {
            source = GetSource();
            position = GetPosition();
            node = GetNode();
            isComplete = GetIsComplete();
            payload = GetPayload();
            depth = GetDepth();
            index = GetIndex();
            tag = GetTag();
        }
    }
}
namespace FlagCodec
{
    [Description(@"~A17C0D2E/D086E59F13AF119F")]
    internal static class HeaderCodec
    {
        public static int PackHeader(NumericKind kind, AddressMode mode, bool continuation, bool final)
        {
            // Header layout: bits 0-3 kind, bits 4-5 mode, bit 6 continuation, bit 7 final. The
            // kind and mode are not masked here, so a kind above 15 or a mode above 3 spills into
            // the higher fields; IsValidHeader is what rejects such values. Example: kind 3, mode
            // 2, continuation and final set gives 3 | 32 | 64 | 128 = 227.
            int @in = ((byte)kind) | ((byte)mode << 4);
            int num;
            if (!continuation)
            {
                num = 0;
            }
            else
            {
                num = 64;
            }
            int num2 = @in | num;
            int num3;
            if (!final)
            {
                num3 = 0;
            }
            else
            {
                num3 = 128;
            }
            return num2 | num3;
        }

        [Description(@"~D5E3A90B/05F8C21D9B476A3E")]
        internal static NumericKind ExtractKind(int header)
        {
            return (NumericKind)(byte)(header & 0xF);
        }

        [Description(@"~D5E3A90B/D91A60E42F7C583B")]
        internal static AddressMode ExtractMode(int header)
        {
            // Only two bits are read, so the result is always 0 to 3 even when the mode bit field
            // overlaps the flag bits.
            return (AddressMode)(byte)((header >> 4) & 3);
        }

        [Description(@"~D5E3A90B/627CF08B1E35A4D9")]
        internal static bool HasContinuationFlag(int header)
        {
            return (header & 0x40) != 0;
        }

        [Description(@"~D5E3A90B/E4A93B570D26C18F")]
        internal static bool HasFinalFlag(int header)
        {
            return (header & 0x80) != 0;
        }

        [Description(@"~D5E3A90B/1B74E6C930AF528D")]
        internal static bool IsValidHeader(int header)
        {
            // A valid header fits in one byte (no bits above 7), has a kind of 0 to 9 and a mode
            // of 0 to 2. Mode 3 fits in the two mode bits but is still rejected.
            if ((header & -256) == 0 && IsKnownKind(ExtractKind(header)) && IsKnownMode(ExtractMode(header)))
            {
                // The continuation flag is not allowed with kinds 5 and 9; every other known kind
                // accepts it. The final flag places no limit on kind.
                if (HasContinuationFlag(header))
                {
                    NumericKind s = ExtractKind(header);
                    if (s != (NumericKind)5)
                    {
                        return s != (NumericKind)9;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        [Description(@"~D5E3A90B/9C30F5A27E1B648D")]
        private static bool IsKnownKind(NumericKind kind)
        {
            bool result;
            if ((byte)kind <= 9u)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        [Description(@"~D5E3A90B/74D1A8C52B6F903E")]
        private static bool IsKnownMode(AddressMode mode)
        {
            return (int)mode switch
            {
                0 => true,
                1 => true,
                2 => true,
                _ => false,
            };
        }
    }
}
