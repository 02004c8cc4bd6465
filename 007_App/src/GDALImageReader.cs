/// <summary>
/// Adds nothing to ImageReaderBase beyond a public parameterless constructor.
/// </summary>
public class GDALImageReader : ImageReaderBase
{
    public GDALImageReader()
    {
    }
}
