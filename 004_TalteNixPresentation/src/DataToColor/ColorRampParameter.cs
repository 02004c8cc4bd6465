namespace TalteNix.Presentation.DataToColor
{
    /// <summary>
    /// How a palette subset varies its colours from one draw to the next: None draws each colour
    /// independently, RandomWalk steps from the last colour, and Hue, Saturation and Value ramp that
    /// component. Palettes save it as its integer value.
    /// </summary>
    public enum ColorRampParameter
    {
        None,
        RandomWalk,
        Hue,
        Saturation,
        Value,
    }
}
