namespace TalteNix.Presentation.Legend
{
    /// <summary>
    /// The side of the legend bar on which labels or the title are placed.
    /// </summary>
    public enum Side
    {
        Left,
        Top,
        Right,
        Bottom,
    }
}
