namespace App.Animation
{
    /// <summary>
    /// A video animation to record: the output file, frame size, frame rate, codec and quality.
    /// </summary>
    internal class VideoAnimation : EvsCore.Animation.Animation
    {
        public VideoAnimation(string fileName, int width, int height, double frameRate,
            EvsCore.Animation.VideoCodec codec, EvsCore.Animation.VideoQuality quality)
        {
            FileName = fileName;
            Width = width;
            Height = height;
            FrameRate = frameRate;
            Codec = codec;
            Quality = quality;
        }

        public string FileName { get; }
        public int Width { get; }
        public int Height { get; }
        public double FrameRate { get; }
        public EvsCore.Animation.VideoCodec Codec { get; }
        public EvsCore.Animation.VideoQuality Quality { get; }
    }
}
