// Stand-in for the NReco.VideoConverter package (a commercial ffmpeg wrapper, not served): only what
// 004's FfmpegEncoder calls. ConvertLiveMedia starts the ffmpeg executable at FFMpegToolPath, feeds it
// what is written to the task and then what the input stream holds, and reports ffmpeg's log lines.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace NReco.VideoConverter
{
    public class FFMpegConverter
    {
        public string FFMpegToolPath { get; set; }

        public event EventHandler<FFMpegLogEventArgs> LogReceived;

        public ConvertLiveMediaTask ConvertLiveMedia(Stream inputStream, string inputFormat, string outputFile, string outputFormat, ConvertSettings settings)
        {
            var arguments = $"-f {inputFormat} {settings.CustomInputArgs} -i pipe:0" +
                            $" -vcodec {settings.VideoCodec} -s {settings.VideoFrameSize} -r {settings.VideoFrameRate}" +
                            $" {settings.CustomOutputArgs} -f {outputFormat} -y \"{outputFile}\"";
            return new ConvertLiveMediaTask(FFMpegToolPath, arguments, inputStream, line => LogReceived?.Invoke(this, new FFMpegLogEventArgs(line)));
        }
    }

    public class ConvertSettings
    {
        public string VideoFrameSize { get; set; }

        public int? VideoFrameRate { get; set; }

        public string VideoCodec { get; set; }

        public string CustomInputArgs { get; set; }

        public string CustomOutputArgs { get; set; }
    }

    public class FFMpegLogEventArgs : EventArgs
    {
        public FFMpegLogEventArgs(string data)
        {
            Data = data;
        }

        public string Data { get; }
    }

    public class ConvertLiveMediaTask
    {
        private readonly string toolPath;
        private readonly string arguments;
        private readonly Stream inputStream;
        private readonly Action<string> log;
        private readonly object writeLock = new object();
        private Process process;
        private Task copyInput;

        internal ConvertLiveMediaTask(string toolPath, string arguments, Stream inputStream, Action<string> log)
        {
            this.toolPath = toolPath;
            this.arguments = arguments;
            this.inputStream = inputStream;
            this.log = log;
        }

        /// <summary>
        /// Starts ffmpeg. Its standard input stays open until the input stream ends.
        /// </summary>
        public void Start()
        {
            var startInfo = new ProcessStartInfo(toolPath, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                CreateNoWindow = true,
            };
            process = new Process { StartInfo = startInfo };
            process.ErrorDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                {
                    log(e.Data);
                }
            };
            process.Start();
            process.BeginErrorReadLine();

            copyInput = Task.Run(() =>
            {
                var buffer = new byte[81920];
                int read;
                while ((read = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    Write(buffer, 0, read);
                }

                lock (writeLock)
                {
                    process.StandardInput.BaseStream.Close();
                }
            });
        }

        /// <summary>
        /// Sends bytes straight to ffmpeg's standard input.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            lock (writeLock)
            {
                process.StandardInput.BaseStream.Write(buffer, offset, count);
                process.StandardInput.BaseStream.Flush();
            }
        }

        /// <summary>
        /// Waits until the input stream has ended and ffmpeg has exited; a non-zero exit code is
        /// thrown.
        /// </summary>
        public void Wait()
        {
            copyInput.GetAwaiter().GetResult();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"ffmpeg exited with code {process.ExitCode}");
            }
        }
    }

    public static class License
    {
        /// <summary>
        /// This replacement has no licensing of its own: the owner and key are kept and nothing
        /// depends on them.
        /// </summary>
        public static void SetLicenseKey(string owner, string key)
        {
            Owner = owner;
            Key = key;
        }

        internal static string Owner { get; private set; }

        internal static string Key { get; private set; }
    }
}
