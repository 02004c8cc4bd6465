using System;
using System.Collections.Generic;
using System.ComponentModel;
using Hashing.Spans;
using Interpreter;
using StateModel;

namespace ExecutionContext;

/// <summary>
/// A ref struct, so the spans it holds cannot escape to the heap or outlive this call.
/// </summary>
[Description("~A17C0D2E/61C9F3A708D24EB5")]
internal ref struct ExecutionState
{
    internal readonly InterpretedMethodBody program;

    internal Span<long> longSlots;

    internal Span<uint> intSlots;

    internal readonly object[] references;

    internal readonly ChunkState[] locations;

    internal int instructionIndex;

    internal uint stackDepth;

    internal readonly uint checksumSeed;

    internal uint checksum;

    internal uint cursor;

    internal List<nint> handles;

    internal object pendingValue;

    internal ExecutionState(
        InterpretedMethodBody program,
        Span<long> longValues,
        Span<uint> intValues,
        object[] references,
        ChunkState[] locations
    )
    {
        this.program = program;
        longSlots = longValues;
        intSlots = intValues;
        this.references = references;
        this.locations = locations;
        instructionIndex = 0;
        stackDepth = 0u;
        // The seed is derived from the stack signature alone, so methods with the same signature
        // get the same seed.
        checksumSeed = RandomSource.Scramble(program.GetStackSignature());
        // The checksum starts from the signature and the seed before any arguments are mixed in.
        checksum = RandomSource.MixSeeds(program.GetStackSignature(), checksumSeed);
        int[] offsets = program.GetArgumentOffsets();
        // Arguments are mixed in order, with their index and offset, so the same values at
        // different positions give different checksums. Each offset must fall inside longValues,
        // or the span indexer throws.
        for (int i = 0; i < offsets.Length; i++)
        {
            int offset = offsets[i];
            checksum = RandomSource.MixArgument(checksum, i, offset, longValues[offset]);
        }
        cursor = 0u;
        // handles stays null until something assigns it; readers must check for null.
        handles = null;
        pendingValue = null;
    }
}
