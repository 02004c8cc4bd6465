namespace Interpreter;

/// <summary>
/// A protected method body as ExecutionState reads it: its stack signature and the offsets of its
/// arguments in the long slots.
/// </summary>
internal sealed class InterpretedMethodBody
{
    private readonly uint stackSignature;

    private readonly int[] argumentOffsets;

    public InterpretedMethodBody(uint stackSignature, int[] argumentOffsets)
    {
        this.stackSignature = stackSignature;
        this.argumentOffsets = argumentOffsets;
    }

    public uint GetStackSignature()
    {
        return stackSignature;
    }

    public int[] GetArgumentOffsets()
    {
        return argumentOffsets;
    }
}
