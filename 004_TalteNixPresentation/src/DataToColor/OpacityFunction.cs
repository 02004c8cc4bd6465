namespace TalteNix.Presentation.DataToColor
{
    /// <summary>
    /// The opacity function that the native kernel hands to the presentation through a GC handle,
    /// beside its datamap. It is only passed on, so it has no members yet.
    /// </summary>
    public class OpacityFunction
    {
    }
}
