/*
 * Receives server-sent events and routes each message's data to registered filter and callback
 * pairs on a dedicated background thread. The event source's thread only enqueues into a
 * concurrent queue. The loop thread dequeues one message at a time and runs the callback of every
 * filter that returns true for it. Registration may happen before or after Start. Start is called
 * once, and Dispose ends the loop, cancels the event source and clears the registrations.
 */
using EventSource4Net;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace MobileTeaching
{
    /// <summary>
    /// SSE监听对象
    /// </summary>
    class SseListener : IDisposable
    {
        /// <summary>
        /// SSE命令队列
        /// </summary>
        private ConcurrentQueue<String> _commandQueue;
        /// <summary>
        /// 循环命令线程
        /// </summary>
        private Thread _loopCommandThread;
        /// <summary>
        /// 是否已释放
        /// </summary>
        private Boolean _IsDisposed;
        /// <summary>
        /// 名称
        /// </summary>
        private String _name;
        /// <summary>
        /// 筛选执行匹配器
        /// </summary>
        private ConcurrentDictionary<Func<String, Boolean>, Action<string>> _filterCallbackDic;
        /// <summary>
        /// 取消令牌源
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// SSE事件源
        /// </summary>
        private EventSource _eventSource;
        /// <summary>
        /// 请求地址
        /// </summary>
        private Uri _uri;
        /// <summary>
        /// 超时时间
        /// </summary>
        private int _timeout;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="name">连接名称</param>
        internal SseListener(string url, int timeout, string name)
        {
            _filterCallbackDic = new ConcurrentDictionary<Func<String, Boolean>, Action<string>>();
            _timeout = timeout;
            _uri = new Uri(url);
            Init();
            _name = name;
        }

        /// <summary>
        /// 注册回调
        /// </summary>
        /// <param name="filterFunction"></param>
        /// <param name="filterifTrueCallback"></param>
        public void Register(Func<String, Boolean> filterFunction, Action<String> filterifTrueCallback)
        {
            // Filters are keyed by delegate equality, meaning the same method and target.
            // Registering an equal filter again keeps the existing callback, because the update
            // function returns the old value.
            _filterCallbackDic.AddOrUpdate(filterFunction, filterifTrueCallback, (k, v) => v);
        }

        /// <summary>
        /// 取消注册
        /// </summary>
        /// <param name="filterFunction"></param>
        public void UnRegister(Func<String, Boolean> filterFunction)
        {
            Action<string> outVal;
            // Removal needs a delegate equal to the registered one; an unknown filter is ignored.
            _filterCallbackDic.TryRemove(filterFunction, out outVal);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            _commandQueue = new ConcurrentQueue<string>();
            // The thread is created here but started in Start. As a background thread it does not
            // keep the process alive.
            _loopCommandThread = new Thread(LoopCommand);
            _loopCommandThread.IsBackground = true;
            _cts = new CancellationTokenSource();
            try
            {
                // If construction throws, the error is only logged and _eventSource stays null.
                // The later Start call then fails inside its own try and is logged again.
                _eventSource = new EventSource(_uri, _timeout);
                _eventSource.EventReceived += EventSourceEventReceived;
 
            }
            catch (Exception ex)
            {
                // 记录异常日志
                Logger.Log?.Error("创建SSE对象时异常.", ex);
            }
 
        }
        /// <summary>
        /// 循环读取命令
        /// </summary>
        private void LoopCommand()
        {
            while (!_IsDisposed)
            {
                // The loop polls every millisecond instead of blocking. This thread is the only
                // consumer, so a positive Count means the dequeue succeeds.
                Thread.Sleep(1);
                if (_commandQueue.Count > 0)
                {
                    string command;
                    _commandQueue.TryDequeue(out command);
                    // Every matching filter receives the command, so one message can reach several
                    // callbacks, in an order that is not defined.
                    foreach (var callback in _filterCallbackDic)
                    {
                        try
                        {
                            if (callback.Key.Invoke(command))
                            {
                                // Callbacks run on the loop thread, so UI handlers must marshal to the
                                // dispatcher; an exception here is logged and the loop continues.
                                callback.Value.Invoke(command);
                            }
                        }
                        catch (Exception ex)
                        {
                            // 记录异常日志
                            Logger.Log?.Error("处理SSE命令时异常.", ex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            // The loop thread starts before the event source so that messages are consumed as soon
            // as they arrive. A second Start call throws ThreadStateException here, outside the
            // try.
            _loopCommandThread.Start();
            try
            {
                _eventSource.Start(_cts.Token);
            }
            catch (Exception ex)
            {
                // 记录异常日志
                Logger.Log?.Error("启动SSE监听时异常.", ex);
            }
             
        }
        /// <summary>
        /// Sse服务收到事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSourceEventReceived(object sender, ServerSentEventReceivedEventArgs e)
        {
            try
            {
                // Runs on the event source's thread and only enqueues, which keeps callback work
                // off that thread.
                _commandQueue.Enqueue(e.Message.Data);
            }
            catch (Exception)
            {
            }
            
        }
 
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // The loop thread checks this flag on each pass and exits; messages still in the queue
            // are not processed.
            _IsDisposed = true;

            try
            {
                _cts.Cancel();
            }
            catch (Exception)
            {
            }
           

            // Blocks the caller for the timeout period, which gives the event source time to react
            // to cancellation before its handler is detached.
            Thread.Sleep(_timeout);

            if (_eventSource != null)
            {
                _eventSource.EventReceived -= EventSourceEventReceived;
                _eventSource = null;
            }

            _filterCallbackDic?.Clear();
        }
    }
}
