/*
 * Four format styles; Numeric is zero and so the default.
 */
namespace TalteNix.Presentation.Controls
{
    public enum FormatStyle
    {
        Numeric,
        Scientific,
        Percentage,
        Integer
    }
}
