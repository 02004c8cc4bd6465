using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using Text.Formatting;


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
            int kindAndMode = ((byte)kind) | ((byte)mode << 4);
            int continuationBit;
            if (!continuation)
            {
                continuationBit = 0;
            }
            else
            {
                continuationBit = 64;
            }
            int finalBit;
            if (!final)
            {
                finalBit = 0;
            }
            else
            {
                finalBit = 128;
            }
            return kindAndMode | continuationBit | finalBit;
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
                    NumericKind kind = ExtractKind(header);
                    if (kind != (NumericKind)5)
                    {
                        return kind != (NumericKind)9;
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
            return (byte)kind <= 9u;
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
