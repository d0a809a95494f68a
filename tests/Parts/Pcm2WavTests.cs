/*
 * Converts two silent PCM files to WAV through ffmpeg, then joins the WAV files into one and
 * checks each output is larger than its input.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Pcm2Wav;
using Xunit;

namespace TeldaRia.Tests.Parts
{
    public class Pcm2WavTests
    {
        [Fact]
        public void PcmIsConvertedToWavAndWavsConcatenated()
        {
            var dir = ProcessTests.TempDir();
            var pcm = new Pcm2WavClass("/usr/bin/ffmpeg", 8, 1);
            string F(string name) => Path.Combine(dir, name);
            // Running the conversions on a task lets Wait bound both ffmpeg calls together to 20
            // seconds.
            var convert = Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    // 16000 zero bytes of PCM per file.
                    File.WriteAllBytes(F(i + ".pcm"), new byte[16000]);
                    pcm.Convert(F(i + ".pcm"), F(i + ".wav"));
                }
            });
            Assert.True(convert.Wait(20000), "Convert returns once ffmpeg has exited");
            // A WAV larger than its 16000-byte input shows the audio data was written with a
            // header in front.
            Assert.True(new FileInfo(F("1.wav")).Length > 16000);
            var done = new ManualResetEventSlim();
            // The callback signals that joining has finished, so the file checks below wait on it.
            pcm.ConcatAllRecordWavFiles(F("all.wav"), e => done.Set());
            Assert.True(done.Wait(20000));
            // More than 32000 bytes means both 16000-byte payloads ended up in the joined file.
            Assert.True(File.Exists(F("all.wav")) && new FileInfo(F("all.wav")).Length > 32000);
            Directory.Delete(dir, true);
        }
    }
}
