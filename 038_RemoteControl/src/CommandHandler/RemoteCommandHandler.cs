/*
 * Listens for server-sent events on a local admin URL and hands each message's data to registered
 * callbacks on a separate thread. The event source's handler only puts the data into a concurrent
 * queue. A background loop thread drains that queue and, for each message, calls the callback of
 * every filter whose test passes. RemoteCommandHandler wires one such pair to its CommandReceived
 * event. A listener must be constructed, given its filters with Register, and then started with
 * Start; DisposeSse sets the flag that ends the loop, cancels the stream and drops every
 * registration.
 */
using System;
using System.Threading;
using log4net;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;

namespace RemoteControl.CommandHandler
{
    /// <summary>
    /// 远程控制命令处理类
    /// </summary>
    [Export(typeof(IRemoteControl.IRemoteCommandHandler))]
    public class RemoteCommandHandler : IRemoteControl.IRemoteCommandHandler
    {
        /// <summary>
        /// A new listener replaces this one each time ListenRemoteCommand is called.
        /// </summary>
        private SseListener _remoteControlListener;
        public event Action<string> CommandReceived;

        protected virtual void OnCommandReceived(string cmd)
        {
            try
            {
                // Copying the delegate first means a subscriber removed on another thread between
                // the null check and the call cannot make the call fail.
                var handler = CommandReceived;
                if (handler != null)
                {
                    handler(cmd);
                }
            }
            catch (Exception e)
            {
                // Subscriber exceptions stop here, so they are logged with this message rather
                // than reaching the listener loop's own catch.
                Logger.Log.Error("远程控制组件执行CommandReceived事件时异常.",e);
            }
        }

        public void ListenRemoteCommand()
        {
            string url = "http://localhost:7017/messages/admin";
            // The timeout of 1 goes both to the event source and to the millisecond wait in
            // DisposeSse.
            _remoteControlListener = new SseListener(url,1,"监听屏幕广播状态.");
            // Every message with a type passes; each invoker keeps the messages of its own type.
            _remoteControlListener.Register((s) => s.Contains("type"), OnCommandReceived);
            _remoteControlListener.Start();
        }
    }
}


namespace RemoteControl.CommandHandler
{
    public class SseListener : IDisposable
    {
        private ConcurrentQueue<string> _commandQueue;
        private Thread _loopCommandThread;
        private bool _IsDisposed = false;
        private string _name;

        /// <summary>
        /// Maps each filter delegate to its callback. Calling Register with a filter that is
        /// already present keeps the first callback, because the update function returns the
        /// existing value v.
        /// </summary>
        private readonly ConcurrentDictionary<Func<string, bool>, Action<string>> _filterCallbackDic;

        /// <summary>
        /// 获取或设置ｈｔｔｐＳｔｒｅａｍ请求的取消标记。
        /// </summary>
        private CancellationTokenSource _cts;
        private readonly int _timeout;
        private EventSource4Net.EventSource _eventSource;
        private readonly Uri _uri;

        public SseListener(string url,int timeout, string name="")
        {
            _filterCallbackDic = new ConcurrentDictionary<Func<string, bool>, Action<string>>();
            _timeout = timeout;
            _uri = new Uri(url);
            Init();
            _name = name;
        }

        public void Register(Func<string, bool> filterFunction, Action<string> filterifTrueCallback)
        {
            _filterCallbackDic.AddOrUpdate(filterFunction, filterifTrueCallback, (k, v) => v);

        }

        /// <summary>
        /// Removal works only with the same delegate that was passed to Register; an unknown filter
        /// is ignored.
        /// </summary>
        public void UnRegister(Func<string, bool> filterFunction)
        {
            Action<string> filterifTrueCallback;
            _filterCallbackDic.TryRemove(filterFunction, out filterifTrueCallback);
        }

        private void Init()
        {
            _commandQueue = new ConcurrentQueue<string>();
            // The thread is created here but only started by Start; as a background thread it does
            // not keep the process alive.
            _loopCommandThread = new Thread(LoopCommand);
            _loopCommandThread.IsBackground = true;
            _cts = new CancellationTokenSource();
            try
            {
                _eventSource = new EventSource4Net.EventSource(_uri, _timeout);
                _eventSource.EventReceived += EventSourceEventReceived;
            }
            catch (Exception e)
            {
                throw new Exception("创建SSE对象时异常.", e);
            }

        }

        private void LoopCommand()
        {
            while (!_IsDisposed)
            {
                try
                {
                    // When the queue is empty the loop sleeps 1 ms instead of spinning.
                    if (_commandQueue.Count > 0)
                    {
                        string command;
                        _commandQueue.TryDequeue(out command);

                        // Enumerating the concurrent dictionary does not throw if Register or
                        // UnRegister run at the same time. One message can reach several
                        // callbacks; an exception from any filter or callback skips the remaining
                        // pairs for that message.
                        foreach (var callbackHandler in _filterCallbackDic)
                        {
                            if (callbackHandler.Key.Invoke(command))
                            {
                                callbackHandler.Value.Invoke(command);
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(1);
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and the loop goes on with the next command.
                    Logger.Log.Error("【远程命令控制】.SseListener.LoopCommand方法异常.", e);
                }
            }
        }

        /// <summary>
        /// 开始监听大屏通知事件
        /// </summary>
        public void Start()
        {
            // The loop thread starts before the stream opens; calling Start a second time throws,
            // since a thread can be started only once.
            _loopCommandThread.Start();
            try
            {
                _eventSource.Start(_cts.Token);
            }
            catch(Exception e)
            {
                throw new Exception("启动SSE监听时异常.", e);
            }
        }

        private void EventSourceEventReceived(object sender, EventSource4Net.ServerSentEventReceivedEventArgs e)
        {
            try
            {
                // Only the raw data string is queued, and a failure here is dropped without
                // logging.
                _commandQueue.Enqueue(e.Message.Data);
            }
            catch (Exception)
            {
            }

        }

        public void DisposeSse()
        {
            // Setting the flag ends the loop at its next check; messages still in the queue are
            // not processed.
            _IsDisposed = true;
            try
            {
                _cts.Cancel();
            }
            catch (Exception)
            {
            }

            Thread.Sleep(_timeout);

            if (_eventSource != null)
            {

                _eventSource.EventReceived -= EventSourceEventReceived;
                _eventSource = null;
            }
            _filterCallbackDic?.Clear();
        }

        public void Dispose() => DisposeSse();
    }
}
