namespace Core.Layout;

/// <summary>
/// One VM instruction as InstructionClassifier reads it: the low byte of the anchor is the opcode,
/// the timestamp is the encoding word, and left, top, right and bottom are operands 0 to 3.
/// </summary>
internal readonly struct LayoutBox
{
    private readonly int anchor;

    private readonly long timestamp;

    private readonly int left;

    private readonly int top;

    private readonly int right;

    private readonly int bottom;

    public LayoutBox(int anchor, long timestamp, int left, int top, int right, int bottom)
    {
        this.anchor = anchor;
        this.timestamp = timestamp;
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public int GetAnchor()
    {
        return anchor;
    }

    public long GetTimestamp()
    {
        return timestamp;
    }

    public int GetLeft()
    {
        return left;
    }

    public int GetTop()
    {
        return top;
    }

    public int GetRight()
    {
        return right;
    }

    public int GetBottom()
    {
        return bottom;
    }
}
