namespace TalteNix.Core.Spatial
{
    /// <summary>
    /// Reprojects coordinates between coordinate systems; the host program supplies it.
    /// </summary>
    public interface IReprojectionService
    {
    }
}
