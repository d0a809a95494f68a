/*
 * Converts raw signed 16-bit little-endian PCM files to WAV by building ffmpeg command lines, and
 * keeps a running list of every output path in ffmpeg concat-demuxer format. Each Convert or
 * ConvertAsync call appends one "file '...'" line to that list. SaveRecord writes the list to a
 * text file and empties it, so each saved list holds only the conversions since the last save. The
 * sample rate is in kHz (default 44.1) and the channel count defaults to 1.
 */
using System;
using System.Globalization;
using System.Text;
using System.IO;
using FFmpegCommandLib;

namespace Pcm2Wav
{
    public class Pcm2WavClass : IDisposable
    {
        private string _ffmpegFile;
        /// <summary>
        /// Stored in kHz because it is written with a "k" suffix, so 44.1 becomes "-ar 44.1k",
        /// which is 44100 Hz.
        /// </summary>
        private float _rate = 44.1f;
        private int _channel = 1;
        public Pcm2WavClass(string ffmpegFile)
        {
            if (!File.Exists(ffmpegFile)) throw new FileNotFoundException(ffmpegFile);
            _ffmpegFile = ffmpegFile;
        }

        public Pcm2WavClass(string ffmpegFile, float rate, int channel)
            : this(ffmpegFile)
        {
            _rate = rate;
            _channel = channel;
        }

        public void Convert(string pcmFileName, string wavFileName)
        {
            var ffCmdLib = new FFmpegCommand(FfmpegFile);
            // InvariantCulture keeps the decimal point as "." so the rate reads "44.1k" and not
            // "44,1k" under a comma-decimal culture. -y overwrites an existing output file.
            ffCmdLib.Run(string.Format(CultureInfo.InvariantCulture, " -y -f s16le -ar {0}k -ac {1} -i \"{2}\" \"{3}\"", _rate, _channel, pcmFileName, wavFileName));
            _record.AppendLine(string.Format("file '{0}'", EscapeConcatPath(wavFileName)));
        }

        public void ConvertAsync(string pcmFileName, string wavFileName, Action<string> outPutDataCallback, Action<FFmpegCompleteEventArgs> completeCallback)
        {
            var ffCmdLib = new FFmpegCommand(FfmpegFile);
            ffCmdLib.OutPutDataCallback = outPutDataCallback;
            ffCmdLib.RunCompletedCallback = completeCallback;
            ffCmdLib.RunAsync(string.Format(CultureInfo.InvariantCulture, " -y -f s16le -ar {0}k -ac {1} -i \"{2}\" \"{3}\"", _rate, _channel, pcmFileName, wavFileName), ffCmdLib);
            // The path is recorded as soon as the command is started, not from the completion
            // callback.
            _record.AppendLine(string.Format("file '{0}'", EscapeConcatPath(wavFileName)));
        }

        /// <summary>
        /// Inside a single-quoted concat entry, a quote closes the string, adds an escaped quote
        /// and reopens it: O'Neil.wav becomes O'\''Neil.wav. Null is returned unchanged.
        /// </summary>
        private static string EscapeConcatPath(string fileName)
        {
            return fileName == null ? fileName : fileName.Replace("'", @"'\''");
        }

        private StringBuilder _record = new StringBuilder();
        public string Record { get { return _record.ToString(); } }
        public string FfmpegFile { get { return _ffmpegFile; } }

        public void SaveRecord(string txtFileName)
        {
            using (var writer = File.CreateText(txtFileName))
            {
                writer.Write(Record);
            }
            _record.Clear();
        }

        public void Dispose()
        {
            try
            {
                _record.Clear();
                _record = null;
            }
            catch (Exception)
            {
            }

        }
    }
}
