/*
 * Extension methods that reuse a Pcm2WavClass instance's ffmpeg path for follow-up jobs: joining
 * every recorded WAV into one file, and muxing an audio file into an MP4.
 */
using System;
using System.IO;
using FFmpegCommandLib;

namespace Pcm2Wav
{
    public static class Pcm2WavExtension
    {
        public static void ConcatAllRecordWavFiles(this Pcm2WavClass pcm, string targetWavFileName, Action<FFmpegCompleteEventArgs> completeCallback)
        {
            // The file is overwritten on each call. SaveRecord clears the record, so a second call
            // only joins files converted since the first.
            var recordTextFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "record.txt");
            pcm.SaveRecord(recordTextFile);
            var ffCmdLib = new FFmpegCommand(pcm.FfmpegFile);
                ffCmdLib.RunCompletedCallback = completeCallback;
                // "-safe 0" allows absolute paths in the list. "-c copy" joins the streams without
                // re-encoding, so the inputs must share one format.
                ffCmdLib.RunAsync(string.Format(" -y -f concat -safe 0 -i \"{0}\" -c copy \"{1}\"", recordTextFile, targetWavFileName),ffCmdLib);
         }

        public static void CombinedAudioAndVideo(this Pcm2WavClass pcm, string mp4FileFullName, string audioFileFullName, string targetMp4FileFullName, Action<FFmpegCompleteEventArgs> completeCallback)
        {
            var ffCmdLib = new FFmpegCommand(pcm.FfmpegFile);
            ffCmdLib.RunCompletedCallback = completeCallback;
            // "-vcodec copy" keeps the video stream unchanged.
            ffCmdLib.Run(string.Format(" -i \"{0}\" -i \"{1}\" -vcodec copy \"{2}\"", mp4FileFullName, audioFileFullName, targetMp4FileFullName));
        }

    }
}
