using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using TalteNix.Presentation.Animation;
using TalteNix.Presentation.Animation.IO;
using Xunit;

namespace Security.Tests.Presentation
{
    public class AnimationTests
    {
        [Fact]
        public void InterpolationFollowsEachMethodAndClamps()
        {
            Assert.Equal(12.5, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.Linear, 10, 20, 0.25), 9);
            Assert.Equal(10, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.LinearLog, 1, 100, 0.5), 9);
            Assert.Equal(15, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.Cosine, 10, 20, 0.5), 9);
            Assert.Equal(10, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.CosineLog, 1, 100, 0.5), 9);
            // Cosine eases: a quarter of the way gives less than a quarter of the change.
            Assert.True(InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.Cosine, 0, 1, 0.25) < 0.25);

            // A step holds the start value until the very end.
            Assert.Equal(10, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.Step, 10, 20, 0.99));
            Assert.Equal(20, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.Step, 10, 20, 1));

            // Progress outside 0..1 holds the end values.
            Assert.Equal(20, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.Linear, 10, 20, 1.5));
            Assert.Equal(10, InterpolationUtilities.InterpolateDoublePercentage(ValueInterpolationType.Linear, 10, 20, -1));
        }

        [Fact]
        public void EncoderFeedsRawFramesToFfmpegWithCodecArguments()
        {
            // A stand-in ffmpeg executable: it records its arguments and copies its input to the
            // output file, the last argument.
            var folder = Directory.CreateTempSubdirectory().FullName;
            var tool = Path.Combine(folder, "ffmpeg");
            File.WriteAllText(tool, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args\"\nfor a; do out=$a; done\ncat > \"$out\"\n");
            Process.Start("chmod", $"+x {tool}").WaitForExit();
            var video = Path.Combine(folder, "out.mp4");

            var encoder = new FfmpegEncoder(new System.Drawing.Size(2, 1), video, 25, VideoQuality.HighQuality, ContainerFormat.MP4, VideoCodec.H264, tool);
            encoder.StartEncoding();
            // PushFrame(byte[]) is reached by reflection: naming it in C# makes the compiler weigh
            // the PushFrame(Bitmap) overload, whose assembly this project does not reference.
            var push = typeof(FfmpegEncoder).GetMethods().First(m => m.Name == "PushFrame" && TakesBytes(m));
            push.Invoke(encoder, new object[] { new byte[] { 1, 2, 3, 4, 5, 6 } });
            push.Invoke(encoder, new object[] { new byte[] { 7, 8, 9, 10, 11, 12 } });
            encoder.EndEncoding();

            Assert.Null(encoder.CheckError());
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, File.ReadAllBytes(video));
            var args = File.ReadAllText(Path.Combine(folder, "args"));
            Assert.Contains("-f rawvideo -pix_fmt bgr24 -video_size 2x1 -framerate 25", args);
            Assert.Contains("-vcodec h264 -preset veryslow -crf 18", args);
            Assert.Contains("-pix_fmt yuv420p -f mp4", args);

            // A failing ffmpeg is reported through CheckError, once.
            var failing = new FfmpegEncoder(new System.Drawing.Size(2, 1), video, 25, VideoQuality.Lossless, ContainerFormat.WebM, VideoCodec.H264, "/bin/false");
            failing.StartEncoding();
            failing.EndEncoding();
            Assert.IsType<InvalidOperationException>(failing.CheckError());
            Assert.Null(failing.CheckError());
        }

        private static bool TakesBytes(MethodInfo method)
        {
            try
            {
                return method.GetParameters()[0].ParameterType == typeof(byte[]);
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }
    }
}
