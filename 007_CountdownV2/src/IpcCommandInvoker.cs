/*
 * Queues command strings from any thread and passes them, one at a time and in arrival order, to
 * CommandReceived on a worker thread started when the static Instance is created. Subscribers
 * therefore run on that worker thread, not on the UI thread. The loop sleeps 1 ms while the queue
 * is empty and exits once Dispose sets the flag. It is a foreground thread, so until then it keeps
 * the process alive.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Countdown_V2
{
    /// <summary>
    /// 用于接收来自IPC的远程调用
    /// </summary>
    internal class IpcCommandInvoker
    {
        ConcurrentQueue<string> _commandQueue = new ConcurrentQueue<string>();

        public event Action<string> CommandReceived;

        private IpcCommandInvoker()
        {
            Init();
        }
        void Init()
        {
            _commandQueue = new ConcurrentQueue<string>();
            _loopCommandThread =new Thread(LoopCommand);
            _loopCommandThread.Start();
        }
        /// <summary>
        /// 轮询，与客户端交互
        /// </summary>
        void LoopCommand()
        {
            while (!_IsDisposed)
            {
                try
                {
                    if (_commandQueue.Count > 0)
                    {
                        string command;
                        if (_commandQueue.TryDequeue(out command))
                        {
                            CommandReceived?.Invoke(command);
                        }
                    }
                    else
                    {
                        Thread.Sleep(1);//合理降低占用率
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by handlers are logged, and the loop goes on to the next
                    // command.
                    Log.Logger.Error(ex);
                }
            }
        }
        /// <summary>
        /// 添加命令
        /// </summary>
        public void AddCommand(string command)
        {
                _commandQueue.Enqueue(command);
        }

        Thread _loopCommandThread;//循环队列处理线程
        bool _IsDisposed;
        public static IpcCommandInvoker Instance=new IpcCommandInvoker();
        public void Dispose()
        {
            _IsDisposed = true;
        }
    }
}
