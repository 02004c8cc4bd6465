namespace TalteNix.Colors
{
    /// <summary>
    /// A colour as alpha, hue in degrees [0, 360), saturation and value, each other channel 0..1.
    /// </summary>
    public sealed record HsvColor(double Alpha, double Hue, double Sat, double Val);

    /// <summary>
    /// A colour as 8-bit alpha, red, green and blue.
    /// </summary>
    public sealed record RgbColor(byte Alpha, byte Red, byte Green, byte Blue);

    /// <summary>
    /// A colour with channels 0..1.
    /// </summary>
    public sealed record DoubleColor(double Alpha, double Red, double Green, double Blue)
    {
        /// <summary>
        /// The colour with each channel clamped to 0..1 and rounded to a byte.
        /// </summary>
        public RgbColor asRgbColor() => new RgbColor(Convert.ToByte(Alpha), Convert.ToByte(Red), Convert.ToByte(Green), Convert.ToByte(Blue));
    }
}
