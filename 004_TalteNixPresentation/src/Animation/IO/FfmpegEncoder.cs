/*
 * Streams raw 24-bit BGR frames into an ffmpeg process through an NReco live-conversion task,
 * which writes them to a video file. StartEncoding builds ffmpeg settings from the size, rate,
 * container, codec and quality given to the constructor, then starts the task. Each PushFrame
 * writes one frame's bytes to the task, and EndEncoding marks the end of input and waits for
 * ffmpeg to finish. The task's input stream is a BlockingStream that carries no data and only
 * marks when input ends; frames reach ffmpeg through the task's Write. Errors from writing and
 * finishing are kept rather than thrown and are collected with CheckError.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using NReco.VideoConverter;
using Size = System.Drawing.Size;

namespace TalteNix.Presentation.Animation.IO
{
    public enum ContainerFormat
    {
        AVI,
        MP4,
        WebM
    }

    public enum VideoCodec
    {
        H264,
        H265,
        H264RGB,
        AV1
    }

    public enum VideoQuality
    {
        Lossless,
        VeryHighQuality,
        HighQuality,
        MediumQuality,
        LowQuality
    }

    public class FfmpegEncoder
    {
        static FfmpegEncoder()
        {
            // Registers the NReco license once, before the first encoder is created or any static
            // member of this type is used.
            NReco.VideoConverter.License.SetLicenseKey(
                "YOUR_LICENSE_OWNER",
                "YOUR_LICENSE_KEY");
        }


        /// <summary>
        /// Passed to the conversion as its input source. It yields no bytes, and its Read returns
        /// only after EndEncoding releases it, which marks the end of input.
        /// </summary>
        private readonly BlockingStream blockingStream = new BlockingStream();
        private readonly Size videoSize;
        private readonly string videoFileName;
        private readonly int frameRate;
        private readonly VideoQuality videoQuality;
        private readonly ContainerFormat containerFormat;
        private readonly VideoCodec videoCodec;
        private readonly string ffmpegPath;
        /// <summary>
        /// Set only by StartEncoding, so PushFrame and EndEncoding need StartEncoding to have run
        /// first.
        /// </summary>
        private ConvertLiveMediaTask conversionTask;
        /// <summary>
        /// Gathers each log line ffmpeg reports during conversion; the capacity of 100 only
        /// presizes the list, which still grows.
        /// </summary>
        private List<string> ffmpegLogs = new List<string>(100);
        /// <summary>
        /// Holds the latest exception from PushFrame or EndEncoding until CheckError returns and
        /// clears it; a later error overwrites an earlier one that was not yet read.
        /// </summary>
        private Exception lastException;

        public FfmpegEncoder(Size videoSize, string videoFileName, int frameRate, VideoQuality videoQuality,
            ContainerFormat containerFormat, VideoCodec videoCodec, string ffmpegPath)
        {
            this.videoSize = videoSize;
            this.videoFileName = videoFileName;
            this.frameRate = frameRate;
            this.videoQuality = videoQuality;
            this.containerFormat = containerFormat;
            this.videoCodec = videoCodec;
            this.ffmpegPath = ffmpegPath;
        }

        public void StartEncoding()
        {
            FFMpegConverter converter = new FFMpegConverter();
            converter.FFMpegToolPath = ffmpegPath;

            // Example: a 1920x1080 video gives "1920x1080". The same string sets the output frame
            // size and tells ffmpeg the raw input dimensions.
            string size = $"{videoSize.Width}x{videoSize.Height}";
            var codecString = GetCodecString();
            // Raw input has no header, so the input args must state the pixel layout (bgr24, three
            // bytes per pixel), the size and the rate. Output is converted to yuv420p, except
            // H264RGB, which keeps bgr24.
            ConvertSettings settings = new ConvertSettings
            {
                VideoFrameSize = size,
                VideoFrameRate = frameRate,
                VideoCodec = codecString,
                CustomInputArgs = $"-pix_fmt bgr24 -video_size {size} -framerate {frameRate}",
                CustomOutputArgs = $"-pix_fmt {(videoCodec == VideoCodec.H264RGB ? "bgr24" : "yuv420p")}",
            };
            // Attached before the task starts, so log lines are stored from the beginning of the
            // conversion.
            converter.LogReceived += (object sender, FFMpegLogEventArgs args) =>
            {
                ffmpegLogs.Add(args.Data);
            };

            // The input format is rawvideo and the extension comes from the container.
            // GetCodecString and GetExtension throw ArgumentOutOfRangeException for values outside
            // their enums before the task is created.
            conversionTask = converter.ConvertLiveMedia(blockingStream, "rawvideo", videoFileName, GetExtension(), settings);
            conversionTask.Start();
        }

        private string GetExtension()
        {
            switch (containerFormat)
            {
                case ContainerFormat.AVI: return "avi";
                case ContainerFormat.MP4: return "mp4";
                case ContainerFormat.WebM: return "webm";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds the encoder name, preset and quality flags as one string, which goes into the
        /// VideoCodec setting. Example: MP4 with H265 at HighQuality gives "libx265 -preset
        /// veryslow -crf 24"; WebM at MediumQuality gives "libvpx-vp9 -b:v 0 -crf 33" whatever
        /// videoCodec is.
        /// </summary>
        private string GetCodecString()
        {
            string codec;
            // WebM always uses VP9, so for that container videoCodec plays no part in the codec
            // string; it only picks the output pixel format in StartEncoding.
            bool vpx = containerFormat == ContainerFormat.WebM;
            // Outside lossless mode VP9 gets -b:v 0, so the -crf value appended below sets a
            // constant quality with no bitrate target. Lossless mode leaves it out and uses
            // -lossless 1 instead.
            if (vpx)
            {
                //Empirically determined that lossless in vpx can be achieved by -lossless
                codec = videoQuality == VideoQuality.Lossless ? "libvpx-vp9" : "libvpx-vp9 -b:v 0";
            }
            else
            {
                switch (videoCodec)
                {
                    case VideoCodec.H264:
                        codec = "h264 -preset veryslow";
                        break;
                    case VideoCodec.H265:
                        codec = "libx265 -preset veryslow";
                        break;
                    case VideoCodec.AV1:
                        codec = "libaom-av1 -strict -2 -b:v 0";
                        break;
                    case VideoCodec.H264RGB:
                        codec = "libx264rgb -preset veryslow";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            string quality;
            switch (videoQuality)
            {
                // Each encoder needs its own lossless switch: -lossless 1 for VP9, x265-params
                // lossless=1 for libx265, and -crf 0 for the H.264 encoders and AV1.
                case VideoQuality.Lossless:
                    if (vpx)
                    {
                        quality = " -lossless 1";
                    }
                    else if (videoCodec == VideoCodec.H265)
                    {
                        quality = " -x265-params lossless=1";
                    }
                    else
                    {
                        quality = " -crf 0";
                    }
                    break;
                //from https://trac.ffmpeg.org/wiki/Encode/VP9
                case VideoQuality.VeryHighQuality:
                    if (vpx)
                    {
                        quality = " -crf 18";
                    }
                    else
                    {
                        switch (videoCodec)
                        {
                            case VideoCodec.H265:
                                quality = " -crf 15";
                                break;
                            case VideoCodec.H264:
                            case VideoCodec.H264RGB:
                                quality = " -crf 12";
                                break;
                            case VideoCodec.AV1:
                                quality = " -crf 18";
                                break;
                            default:
                                quality = " -crf 12";
                                break;
                        }
                    }
                    break;
                case VideoQuality.HighQuality:
                    if (vpx)
                    {
                        quality = " -crf 27";
                    }
                    else
                    {
                        switch (videoCodec)
                        {
                            case VideoCodec.H265:
                                quality = " -crf 24";
                                break;
                            case VideoCodec.H264:
                            case VideoCodec.H264RGB:
                                quality = " -crf 18";
                                break;
                            case VideoCodec.AV1:
                                quality = " -crf 27";
                                break;
                            default:
                                quality = " -crf 18";
                                break;
                        }
                    }
                    break;
                case VideoQuality.MediumQuality:
                    if (vpx)
                    {
                        quality = " -crf 33";
                    }
                    else
                    {
                        switch (videoCodec)
                        {
                            case VideoCodec.H265:
                                quality = " -crf 33";
                                break;
                            case VideoCodec.H264:
                            case VideoCodec.H264RGB:
                                quality = " -crf 24";
                                break;
                            case VideoCodec.AV1:
                                quality = " -crf 33";
                                break;
                            default:
                                quality = " -crf 24";
                                break;
                        }
                    }
                    break;
                case VideoQuality.LowQuality:
                    if (vpx)
                    {
                        quality = " -crf 50";
                    }
                    else
                    {
                        switch (videoCodec)
                        {
                            case VideoCodec.H265:
                                quality = " -crf 39";
                                break;
                            case VideoCodec.H264:
                            case VideoCodec.H264RGB:
                                quality = " -crf 32";
                                break;
                            case VideoCodec.AV1:
                                quality = " -crf 39";
                                break;
                            default:
                                quality = " -crf 32";
                                break;
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Every quality string starts with a space, so the joined result is a valid argument
            // list such as "h264 -preset veryslow -crf 0".
            return codec + quality;
        }

        /// <summary>
        /// Sends one frame's bytes straight to the running task. The array must hold exactly width
        /// × height × 3 bytes in bgr24 order to line up with the input args, and its length is not
        /// checked here. Failures are stored for CheckError instead of being thrown.
        /// </summary>
        public void PushFrame(byte[] frame)
        {
            try
            {
                conversionTask.Write(frame, 0, frame.Length);
            }
            catch (Exception e)
            {
                lastException = e;
            }
        }

        public void PushFrame(Bitmap frame)
        {
            var size = frame.Size;
            // Width and height are compared with the constructor's size; a mismatch throws at once
            // rather than being recorded like write errors.
            if (size != videoSize)
            {
                throw new InvalidOperationException("Each frame's size must match the size of the video");
            }

            // The destination holds tightly packed rows with three bytes per pixel: 640x480 gives
            // 921,600 bytes.
            byte[] imageStreamSource = new byte[size.Width * size.Height * 3];
            // Locking as Format24bppRgb lays each pixel out as blue, green, red bytes, matching
            // the bgr24 input format, and converts bitmaps stored in other pixel formats.
            BitmapData bitmapData = frame.LockBits(new Rectangle(new Point(), size), ImageLockMode.ReadOnly,
                PixelFormat.Format24bppRgb);
            // GDI+ pads each row to a multiple of four bytes. When the width is a multiple of
            // four, width × 3 already is one, so rows are contiguous and a single copy is enough;
            // width 640 gives 1920-byte rows with stride 1920.
            if (bitmapData.Width % 4 == 0)
            {
                //Copy directly into the array
                Marshal.Copy(bitmapData.Scan0, imageStreamSource, 0, imageStreamSource.Length);
            }
            else
            {
                // Otherwise rows are copied one at a time, skipping the padding. Width 641 has
                // 1923 data bytes per row but a stride of 1924, so row i starts at i × 1924 in the
                // source and i × 1923 in the destination.
                for (int i = 0; i < bitmapData.Height; ++i)
                {
                    Marshal.Copy(bitmapData.Scan0 + i * bitmapData.Stride, imageStreamSource, bitmapData.Width * i * 3, bitmapData.Width * 3);
                }
            }
            // Ends access to the locked pixel memory; the copied array is independent of the
            // bitmap and is what gets sent.
            frame.UnlockBits(bitmapData);
            PushFrame(imageStreamSource);
        }

        public void EndEncoding()
        {
            // Releasing lets the blocked Read in BlockingStream return 0, which ends the input.
            // This has to come before Wait, because the task can finish only after its input ends.
            blockingStream.ReleaseSemaphore();
            try
            {
                // Blocks until the conversion completes; any failure it raises is recorded for
                // CheckError.
                conversionTask.Wait();
            }
            catch (Exception e)
            {
                lastException = e;
            }
        }

        /// <summary>
        /// Returns the last recorded exception or null, and clears it, so each error is reported
        /// once.
        /// </summary>
        public Exception CheckError()
        {
            var exception = lastException;
            lastException = null;
            return exception;
        }

        private void OnLogReceived(object sender, FFMpegLogEventArgs args)
        {
            ffmpegLogs.Add(args.Data);
        }

        /// <summary>
        /// Input stream that never supplies data. The constructor takes the semaphore's only count,
        /// so Read blocks until ReleaseSemaphore and then returns 0, meaning end of stream. A
        /// second Read would block again, because the single release is used up.
        /// </summary>
        internal class BlockingStream : Stream
        {
            private SemaphoreSlim _sem = new SemaphoreSlim(1);

            internal BlockingStream()
            {
                _sem.Wait();
            }

            internal void ReleaseSemaphore() => _sem.Release();

            public override void Flush()
            {
                throw new NotSupportedException();
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                _sem.Wait();
                return 0;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            public override bool CanRead => true;
            public override bool CanSeek => true;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();

            public override long Position
            {
                get => throw new NotSupportedException();
                set => throw new NotSupportedException();
            }
        }
    }

}
