/*
 * Receives server-sent events from one URL and passes each event's data to every registered
 * callback whose filter accepts it. EventSourceEventReceived only queues the raw data. A
 * background thread in LoopCommand drains that queue and runs the filters and callbacks, so slow
 * callbacks do not block the event source. The constructor runs Init, which builds the queue,
 * thread and event source. Start must then be called to begin dispatching and listening, and
 * DisposeSse stops both.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using EventSource4Net;
namespace TeldaRia.App.ScreenRecord
{
    internal class SseListener
    {

        private ConcurrentQueue<string> _commandQueue;
        private Thread _loopCommandThread;
        private bool _IsDisposed;
        private string _name;

     
        private ConcurrentDictionary<Func<string, bool>, Action<string>> _filterCallbackDic;        //注册的SSE监听命令过滤与回调
        private CancellationTokenSource _cts;
        private EventSource _eventSource;
        private Uri _uri;
        private int _timeout;

        private log4net.ILog Log = log4net.LogManager.GetLogger("ScreenRecord.Recording");

        internal SseListener(string url, int timeout, string name)
        {
            _filterCallbackDic = new ConcurrentDictionary<Func<string, bool>, Action<string>>();
            _timeout = timeout;
            _uri = new Uri(url);
            Init();
            _name = name;
        }

        public void Register(Func<string, bool> filterFunction, Action<string> filterifTrueCallback)
        {
            // If an equal filter delegate is already registered, the update function returns the
            // existing callback. The first callback therefore stays, and the new one is ignored.
            _filterCallbackDic.AddOrUpdate(filterFunction, filterifTrueCallback,
                  (k, v) =>
                  {
                      return v;
                  });
        }

        public void UnRegister(Func<string, bool> filterFunction)
        {
            Action<string> outObj;
            // Removal needs a delegate equal to the registered one, and an unknown filter is
            // silently ignored.
            _filterCallbackDic.TryRemove(filterFunction, out outObj);
        }

        void Init()
        {
            _commandQueue = new ConcurrentQueue<string>();
            _loopCommandThread = new Thread(LoopCommand);
            _loopCommandThread.IsBackground = true;
            _cts = new CancellationTokenSource();
            try
            {
                // If construction fails, the error is only logged and _eventSource stays null. The
                // later Start call then fails inside its try block and is logged as well.
                _eventSource = new EventSource(_uri, _timeout);
                _eventSource.EventReceived += EventSourceEventReceived;
            }
            catch (Exception ex)
            {

                Log?.Error("创建SSE对象时异常.", ex);
            }
        }

        private void LoopCommand()
        {
            while (!_IsDisposed)
            {
                try
                {
                    // This thread is the only reader of the queue, and it polls every 1 ms while
                    // the queue is empty.
                    if (_commandQueue.Count > 0)
                    {
                        string data;
                        _commandQueue.TryDequeue(out data);

                        // Every matching entry runs, so one message can reach several callbacks.
                        // They run in the dictionary's enumeration order, not in registration
                        // order.
                        foreach (var item in _filterCallbackDic)
                        {
                            if (item.Key(data))
                            {
                                item.Value(data);
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(1);
                    }
                }
                catch (Exception ex)
                {
                    Log?.Error(ex);
                    // An exception from a filter or callback drops that message; dispatching
                    // carries on with later messages.
                    continue;
                }
            }

        }

        public void Start()
        {

            // The dispatch thread starts before the event source so that queued events have a
            // reader. A second Start call throws from Thread.Start, outside the try.
            _loopCommandThread.Start();
            try
            {
                _eventSource.Start(_cts.Token);
            }
            catch (Exception ex)
            {

                Log?.Error("启动SSE监听时异常.", ex);
            }

        }


        private void EventSourceEventReceived(object sender, ServerSentEventReceivedEventArgs e)
        {
            try
            {
                _commandQueue.Enqueue(e.Message.Data);
            }
            catch (Exception ex)
            {
            }
        }

        public void DisposeSse()
        {
            _IsDisposed = true;

            try
            {
                _cts.Cancel();
            }
            catch (Exception ex)
            {
            }

            // After cancelling, this waits _timeout milliseconds before detaching the handler and
            // dropping the event source.
            Thread.Sleep(_timeout);
            if (_eventSource != null)
            {
                _eventSource.EventReceived -= EventSourceEventReceived;
                _eventSource = null;
            }

            // With the registrations cleared, no later message can reach a callback.
            _filterCallbackDic?.Clear();

        }
    }

}
