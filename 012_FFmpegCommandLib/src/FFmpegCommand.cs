/*
 * Launches the executable given at construction with caller-supplied arguments and passes each
 * non-empty standard-error line to OutPutDataCallback. Run blocks until the process exits, while
 * RunAsync returns once the process has started. In both cases the Exited handler detaches the
 * handlers and hands the stored user state to RunCompletedCallback. Each call replaces the shared
 * process and start-info fields.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;

namespace FFmpegCommandLib
{
    public class FFmpegCommand
    {
        /// <summary>
        /// Receives standard-error lines only; standard output is read but not forwarded anywhere.
        /// </summary>
        public Action<string> OutPutDataCallback;
        public Action<FFmpegCompleteEventArgs> RunCompletedCallback;
        private Process _recordProcess;
        private ProcessStartInfo _startInfo;
        private string _ffmpegFile;
        private object _userState;

        public FFmpegCommand(string ffmpegFile)
        {
            this._ffmpegFile = ffmpegFile;
        }
        private void RecordProcess_Exited(object sender, EventArgs e)
        {
            // The sender is not disposed here: Run may still be in WaitForExit on it.
            var process = sender as Process;
            {
                process.Exited -= this.RecordProcess_Exited;
                process.Exited -= new System.EventHandler(this.RecordProcess_Exited);
                process.ErrorDataReceived -= new System.Diagnostics.DataReceivedEventHandler(this.RecordProcess_ErrorDataReceived);
            };
            // _userState holds the value from the most recent RunAsync, so a plain Run also passes
            // that value.
            this.OnRunCompletedEvent(new FFmpegCompleteEventArgs(_userState));
        }

        protected virtual void OnRunCompletedEvent(FFmpegCompleteEventArgs data)
        {

            // Any exception the callback throws is caught and dropped, so it never reaches the
            // thread raising the process event.
            try
            {
                this.RunCompletedCallback?.Invoke(data);
            }
            catch (Exception)
            {

            }
        }
        protected virtual void OnOutPutDataEvent(string data)
        {
            try
            {
                this.OutPutDataCallback?.Invoke(data);
            }
            catch (Exception)
            {

            }
        }
        private void CreateProcess(string args)
        {
            _recordProcess = new Process();
            // The working directory is the executable's own folder, so relative paths in args
            // resolve against that folder.
            _startInfo = new ProcessStartInfo
            {
                FileName = _ffmpegFile,
                UseShellExecute = false,
                StandardErrorEncoding = Encoding.Default,
                RedirectStandardError = true,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                StandardOutputEncoding = Encoding.Default,
                WorkingDirectory = System.IO.Path.GetDirectoryName(_ffmpegFile)
            };

            // Without this flag Exited is never raised, and RunCompletedCallback never fires.
            _recordProcess.EnableRaisingEvents = true;
            _recordProcess.Exited += this.RecordProcess_Exited;
            _recordProcess.ErrorDataReceived += new System.Diagnostics.DataReceivedEventHandler(RecordProcess_ErrorDataReceived);

            this._startInfo.Arguments = args;
            this._recordProcess.StartInfo = this._startInfo;
            this._recordProcess.Start();
            // The asynchronous line reads can begin only after Start, and both redirected streams
            // are read so their pipes keep draining.
            this._recordProcess.BeginErrorReadLine();
            this._recordProcess.BeginOutputReadLine();
        }
        public void Run(string args)
        {
            this.CreateProcess(args);
            this._recordProcess.WaitForExit();
        }
        public void RunAsync(string args, object userState)
        {
            this._userState = userState;
            this.CreateProcess(args);
        }


        private void RecordProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            var data = e.Data;
            // Null marks the end of the stream; both null and empty lines are skipped.
            if (!string.IsNullOrEmpty(data))
            {
                this.OnOutPutDataEvent(data);
            }
        }
    }
}
