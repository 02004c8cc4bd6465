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
            if(value == null)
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
            int shift = count & 31;
            return ((value << shift) | (value >> ((32 - shift) & 31)));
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
            return buffer[offset] | ((ulong)buffer[offset + 1] << 8) | ((ulong)buffer[offset + 2] << 16) | ((ulong)buffer[offset + 3] << 24) | ((ulong)buffer[offset + 4] << 32) | ((ulong)buffer[offset + 5] << 40) | ((ulong)buffer[offset + 6] << 48) | ((ulong)buffer[offset + 7] << 56);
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
            int i = 0;
            while (i < span.Length)
            {
                span[i] = 0;
                i++;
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
            int total = 0;
            // Stream.Read may return fewer bytes than requested, so the loop keeps reading until
            // the span is full. A return of 0 means the stream ended first. The bytes already
            // copied stay in the buffer when that exception is thrown. An empty span returns
            // without reading.
            while (total != buffer.Length)
            {
                int read = stream.Read(buffer.Slice(total));
                if (read == 0)
                {
                    throw new EndOfStreamException();
                }
                total += read;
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
            byte[] buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
            // The buffer is cleared so copied data does not linger in the array. This step is
            // skipped if Read or Write throws.
            Array.Clear(buffer, 0, buffer.Length);
        }
    }
}
