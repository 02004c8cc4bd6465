namespace Core.Layout;

/// <summary>
/// One VM instruction as InstructionClassifier reads it: the low byte of the opcode word is the
/// opcode, the encoding is the encoding word, and operand0 to operand3 are operands 0 to 3.
/// </summary>
internal readonly struct LayoutBox
{
    private readonly int opcode;

    private readonly long encoding;

    private readonly int operand0;

    private readonly int operand1;

    private readonly int operand2;

    private readonly int operand3;

    public LayoutBox(int opcode, long encoding, int operand0, int operand1, int operand2, int operand3)
    {
        this.opcode = opcode;
        this.encoding = encoding;
        this.operand0 = operand0;
        this.operand1 = operand1;
        this.operand2 = operand2;
        this.operand3 = operand3;
    }

    public int GetOpcode()
    {
        return opcode;
    }

    public long GetEncoding()
    {
        return encoding;
    }

    public int GetOperand0()
    {
        return operand0;
    }

    public int GetOperand1()
    {
        return operand1;
    }

    public int GetOperand2()
    {
        return operand2;
    }

    public int GetOperand3()
    {
        return operand3;
    }
}
