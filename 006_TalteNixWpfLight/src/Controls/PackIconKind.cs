namespace TalteNix.Wpf.Light.Controls
{
    /// <summary>
    /// The icons PackIcon can show; each name is that of a Material Design icon.
    /// </summary>
    public enum PackIconKind
    {
        Abacus,
    }
}
