/*
 * Copies one finished screen recording to the user's chosen save path on its own thread, then
 * raises AppExited. Add queues results from any thread. The consumer thread takes the first one,
 * waits for RecordingViewModel.SaveAsFileFullName, and copies the file there. The _disposed flag
 * is shared by Dispose, the consumer loop and the save-path wait, and setting it ends both loops.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using log4net;
using TeldaRia.App.ScreenRecord.Model;
using TeldaRia.App.ScreenRecord.ViewModel;

namespace TeldaRia.App.ScreenRecord
{
    internal class ScreenRecordProcessor : IDisposable
    {
        ConcurrentQueue<RecordScreenResult> _queueMsg = new ConcurrentQueue<RecordScreenResult>();
        private Thread _procThread;
        private bool _disposed = false;
        ILog Log = LogManager.GetLogger("ScreenRecord.Recording");
        public event Action AppExited;
        internal ScreenRecordProcessor()
        {
            _procThread = new Thread(this.Consumer);
            // This is a foreground thread, so the process stays alive until the consumer loop
            // ends.
            _procThread.IsBackground = false;
            _procThread.Start();
        }

        public void Add(RecordScreenResult msg)
        {
            Log.Debug("添加视频消息:" + msg.path);
            _queueMsg.Enqueue(msg);
        }

        void Consumer()
        {
            while (!_disposed)
            {
                if (_queueMsg.Count == 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                RecordScreenResult msg = null;
                if (_queueMsg.TryDequeue(out msg))
                {
                    Log.Debug("读取视频消息:" + msg.path);
                    MoveScreenRecordFile(msg);
                    // Only the first dequeued message is handled, because the flag is set right
                    // after it and the loop then ends.
                    _disposed = true;
                    AppExited?.Invoke();
                }
            }
        }

        private void MoveScreenRecordFile(RecordScreenResult rsr)
        {
            // Any exception while waiting, creating the folder or copying is logged and swallowed,
            // so Consumer still goes on to raise AppExited.
            try
            {
                Log.Debug("RecordingViewModel.SaveAsFileFullName:" + RecordingViewModel.SaveAsFileFullName);
                // Waits in 200 ms steps until the save path is set or the processor is disposed.
                while (String.IsNullOrWhiteSpace(RecordingViewModel.SaveAsFileFullName) && !_disposed)
                {
                    Thread.Sleep(200);
                }
                if (File.Exists(rsr.path))
                {
                    string directoryName = Path.GetDirectoryName(RecordingViewModel.SaveAsFileFullName);
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                    // Overwrite is true, so an existing file at the save path is replaced. The
                    // source recording is copied, not moved.
                    File.Copy(rsr.path, RecordingViewModel.SaveAsFileFullName, true);
                }
            }
            catch (Exception e)
            {
                Log.Error("移动录屏文件失败:" + e.Message, e);
            }
        }
        #region IDisposable Members  

        public void Dispose()
        {
            try
            {
                _disposed = true;
                // The consumer sleeps 10 ms between empty polls, so this 20 ms pause gives it time
                // to see the flag.
                Thread.Sleep(20);
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

    }
}
