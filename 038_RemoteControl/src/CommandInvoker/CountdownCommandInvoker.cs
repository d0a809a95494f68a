/*
 * Routes countdown-timer commands to a separate timer process over IPC and to the teacher-side
 * window through state-change events. EnqueueCommand accepts only text containing the quoted
 * "CountDown". On the first command it accepts, it makes this object the shared Instance, composes
 * its IPC client from Communication.Impl, and connects. ExecuteCommand skips "Pc" commands, picks
 * one state among ready, finished, paused, running and close, then separately sends visibility and
 * mute. Each IPC send is the whole command re-serialized as JSON and passed through
 * IpcCommonSend's retry loop. The script-facing methods build state objects shaped for these
 * predicates and pass them to Notify, and the string overloads classify raw command text by the
 * same rules.
 */
using RemoteControl.InvokeStateManager;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Communication.Interface.Ipc;
using IRemoteControl;
using System.Threading;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof(ICountdownClient))]
    [Export(typeof(BaseCommandInvoker))]
    public class CountdownCommandInvoker : BaseCommandInvoker, ICountdownClient
    {
        public override void EnqueueCommand(string cmd)
        {
            // The quotes make the match require the JSON string token "CountDown", not merely
            // those letters anywhere in the text.
            if (!cmd.Contains("\"CountDown\"")) return;
            // One-time setup, in this order because composition fills _ipcClient, which must be
            // copied to IpcClient before IpcInit uses it.
            if (null == Instance)
            {
                Instance = this;
                Instance.LoadCommunicationPart();
                Instance.IpcClient = _ipcClient;
                Instance.IpcInit();
            }
            base.EnqueueCommand(cmd);
        }

        protected override bool ExecuteCommand(string cmd)
        {
            Log.Info("CountdownCommandInvoker截获命令:" + cmd);
            Console.WriteLine("CountdownCommandInvoker截获命令:" + cmd);
            CountdownInvokeStateManager cmdObject = Parse<CountdownInvokeStateManager>(cmd);
            //教师端发送的命令由教师端模块拦截处理
            if (cmdObject.client.Equals("Pc", StringComparison.OrdinalIgnoreCase))
                return true;
            // Order settles overlaps: finished is tested before pause and running, so {on: true,
            // paused: false, lifeSpan: 60, elapsedTime: 60} is sent as finished, not running.
            // Ready and close need on false with lifeSpan above or below zero. So on false with
            // lifeSpan 0 matches none of the five and goes on to the visibility and mute sends.
            if (IsReadyCommand(cmdObject))
                ReadyToMenuTool(cmdObject);
            else if (IsFinishedCommand(cmdObject))
                NotifyCountdownProcessToFinish(cmdObject);
            else if (IsPauseStateCommand(cmdObject))
                NotifyCountdownProcessToPause(cmdObject);
            else if (IsRunningStateCommand(cmdObject))
                NotifyCountdownProcessToRunning(cmdObject);
            else if (IsCloseCommand(cmdObject))
                return CloseToMenuTool();
            // Visibility and mute are sent even after a state branch, so one command can reach the
            // timer process as up to three identical JSON messages. Close returns before these
            // sends. Hidden false and hidden true pick different branches, so at most one of the
            // two visibility sends happens.
            if (IsVisibleCommand(cmdObject))
                NotifyCountdownProcessToVisible(cmdObject);
            if (IsMiniCommand(cmdObject))
                NotifyCountdownProcessToMini(cmdObject);
            NotifyCountdownProcessToChangeMute(cmdObject);

            Console.WriteLine(string.Format("线程:{0} 计时器模块命令执行成功.", Thread.CurrentThread.ManagedThreadId));
            return true;
        }

        protected virtual bool IsCloseCommand(CountdownInvokeStateManager cmdObject)
        {
            // CloseToNode sets lifeSpan to -1, so its command lands here whenever on is false.
            return (false == cmdObject.on) && (cmdObject.lifeSpan < 0);
        }

        protected virtual bool IsReadyCommand(CountdownInvokeStateManager cmdObject)
        {
            return (false == cmdObject.on) && (cmdObject.lifeSpan > 0);
        }

        protected virtual bool IsPauseStateCommand(CountdownInvokeStateManager cmdObject)
        {
            return (true == cmdObject.on) && (true == cmdObject.paused);
        }

        protected virtual bool IsRunningStateCommand(CountdownInvokeStateManager cmdObject)
        {
            return (true == cmdObject.on) && (false == cmdObject.paused);
        }

        protected virtual bool IsFinishedCommand(CountdownInvokeStateManager cmdObject)
        {
            // With lifeSpan 60, any elapsedTime of 60 or more counts as finished, even when paused
            // is also true.
            return (true == cmdObject.on) && (cmdObject.elapsedTime >= cmdObject.lifeSpan);
        }

        protected virtual bool IsVisibleCommand(CountdownInvokeStateManager cmdObject)
        {
            return false == cmdObject.hidden;
        }

        /// <summary>
        /// hidden true selects the mini window and hidden false the default one;
        /// SetVisibilityToNode sets hidden this way.
        /// </summary>
        protected virtual bool IsMiniCommand(CountdownInvokeStateManager cmdObject)
        {
            return true == cmdObject.hidden;
        }

        private bool ReadyToMenuTool(CountdownInvokeStateManager cmdObject)
        {
            // The lifespan travels in the id argument as text; for example, 300 becomes "300".
            bool isSucessed = OnStateChanged(InvokeState.Ready, cmdObject.lifeSpan.ToString());
            Logger.Log.Info("【计时器】.【准备】.已通知教师端启动窗口.");
            Console.WriteLine("【计时器】.【准备】.已通知教师端启动窗口.");
            return isSucessed;
        }
        private bool CloseToMenuTool()
        {
            try
            {
                var isSucessed = OnStateChanged(InvokeState.Close, null);
                Logger.Log.Info("【计时器】.已通知教师端关闭窗口.");
                Console.WriteLine("【计时器】.已通知教师端关闭窗口.");
                return isSucessed;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计时器】.通知教师端关闭窗口时异常.", ex);
                return false;
            }
        }

        /// <summary>
        /// Filled by composition in LoadCommunicationPart; AllowDefault makes a missing IIpcClient
        /// export leave the field at its default instead of failing.
        /// </summary>
        [Import(typeof(IIpcClient), AllowDefault = true)]
        private IIpcClient _ipcClient;
        /// <summary>
        /// Set by the first object that accepts a command; IpcCommonSend sends through
        /// Instance.IpcClient, not through this object's field.
        /// </summary>
        private static CountdownCommandInvoker _instance;
        private static readonly object SyncRoot = new object();
        public static CountdownCommandInvoker Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                //锁定一个实例对象
                lock (SyncRoot)
                {
                    _instance = value;
                }
            }
        }
        public IIpcClient IpcClient;

        private void LoadCommunicationPart()
        {
            try
            {
                // A load or composition failure is logged and swallowed, and setup continues with
                // whatever _ipcClient holds.
                AttributedModelServices.ComposeParts(new CompositionContainer(new AssemblyCatalog(Assembly.Load("Communication.Impl"))), this);
            }
            catch (Exception ex)
            {
                Log.Error("加载Communication.Impl.dll组件异常.【计时器】将会禁用遥控功能.", ex);
            }
        }

        private void IpcInit()
        {
            try
            {
                IpcClient.Error += (e) =>
                {
                    Log.Error("计时器IPCClient收到错误信息:", e);
                };
                // Connects as Countdown to RemoteControl on CountdownPort; any failure is rethrown
                // wrapped, so it propagates out of EnqueueCommand.
                IpcClient.Connect("Countdown", "RemoteControl", "CountdownPort");
            }
            catch (Exception ex)
            {
                throw new Exception("调用计时器IpcInit方法时异常.", ex);
            }
        }

        private bool IpcCommonSend(string message)
        {
            // Allows up to 10 sends: after the first, count-- > 1 permits 9 retries (count 10 down
            // to 2) while the reply contains "false", each followed by a 100 ms pause. The return
            // value reports whether the final reply was free of "false".
            int count = 10;
            var result = Instance.IpcClient.Send(message);
            while (result.Contains("false") && count-- > 1)
            {
                result = Instance.IpcClient.Send(message);
                Thread.Sleep(100);
            }
            return !result.Contains("false");
        }

        private bool IpcCommonSend(CountdownInvokeStateManager cmdObject)
        {
            // Properties whose value is null are left out of the JSON, so the timer process
            // receives only the fields that are set.
            var settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            };
            string message = Newtonsoft.Json.JsonConvert.SerializeObject(cmdObject, Newtonsoft.Json.Formatting.None, settings);
            return IpcCommonSend(message);
        }

        private bool NotifyCountdownProcessToPause(CountdownInvokeStateManager cmdObject)
        {
            try
            {
                // The send result is only logged. This method returns true whenever no exception
                // is thrown, and ExecuteCommand ignores the return anyway; the other Notify
                // methods behave the same.
                var result = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【计时器】.【暂停】.通知计时器进程暂停.通知结果:{0}", result));
                Console.WriteLine(string.Format("【计时器】.【暂停】.通知计时器进程暂停.通知结果:{0}", result));

                Console.WriteLine("【计时器】.【暂停】.通知计时器进程暂停.命令:" + Newtonsoft.Json.JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计时器】.通知计时器进程暂停时异常.", ex);
                Console.WriteLine("【计时器】.通知计时器进程暂停时器时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private bool NotifyCountdownProcessToRunning(CountdownInvokeStateManager cmdObject)
        {
            try
            {
                var result = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【计时器】.【开始计时】.通知计时器进程开始计时.通知结果:{0}", result));
                Console.WriteLine(string.Format("【计时器】.【开始计时】.通知计时器进程开始计时.通知结果:{0}", result));

                Console.WriteLine("【计时器】.【开始计时】.通知计时器进程暂停.命令:" + Newtonsoft.Json.JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计时器】.通知计时器进程开始计时时异常.", ex);
                Console.WriteLine("【计时器】.通知计时器进程开始计时时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private bool NotifyCountdownProcessToFinish(CountdownInvokeStateManager cmdObject)
        {
            try
            {
                var result = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【计时器】.【时间到】.通知计时器进程时间到.通知结果:{0}", result));
                Console.WriteLine(string.Format("【计时器】.【时间到】.通知计时器进程时间到.通知结果:{0}", result));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计时器】.通知计时器进程时间到时异常.", ex);
                Console.WriteLine("【计时器】.通知计时器进程时间到时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 通知计时器进程,更改计时器窗口的可见性
        /// </summary>
        /// <returns></returns>
        private bool NotifyCountdownProcessToVisible(CountdownInvokeStateManager cmdObject)
        {
            try
            {
                var result = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【计时器】.【显示窗口】.通知计时器进程显示窗口.通知结果:{0}", result));
                Console.WriteLine(string.Format("【计时器】.【显示窗口】.通知计时器进程显示窗口.通知结果:{0}", result));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计时器】.通知计时器进程显示窗口时异常.", ex);
                Console.WriteLine("【计时器】.通知计时器进程显示窗口时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }
        private bool NotifyCountdownProcessToMini(CountdownInvokeStateManager cmdObject)
        {
            try
            {
                var result = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【计时器】.【显示迷你窗口】.通知计时器进程显示迷你窗口.通知结果:{0}", result));
                Console.WriteLine(string.Format("【计时器】.【显示迷你窗口】.通知计时器进程显示迷你窗口.通知结果:{0}", result));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计时器】.通知计时器进程显示迷你窗口时异常.", ex);
                Console.WriteLine("【计时器】.通知计时器进程显示迷你窗口时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }
        private bool NotifyCountdownProcessToChangeMute(CountdownInvokeStateManager cmdObject)
        {
            try
            {
                // Runs for every command that gets this far, so the timer's mute setting is
                // re-sent even when it has not changed.
                var result = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【计时器】.【更改静音设置】.通知计时器进程更改静音设置.通知结果:{0}", result));
                Console.WriteLine(string.Format("【计时器】.【更改静音设置】.通知计时器进程更改静音设置.通知结果:{0}", result));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计时器】.通知计时器进程更改静音设置时异常.", ex);
                Console.WriteLine("【计时器】.通知计时器进程更改静音设置时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #region 供Js调用方法

        public bool ReadyToNode(long lifeSpan, bool on)
        {
            // Reaches ExecuteCommand's ready branch only when on is false and lifeSpan is above
            // zero.
            if (Notify(new CountdownInvokeStateManager { lifeSpan = lifeSpan, on = on, actionName = "初始" }, "/classroomControl"))
                return true;
            return false;
        }

        public bool SetRunningStateToNode(long startTime, long lifeSpan, long elapsedTime, long pausedTime, bool mute, bool on)
        {
            // A startTime of 0 means now: it is replaced with the current UTC time in ticks. Any
            // other value is passed on unchanged.
            if (Notify(new CountdownInvokeStateManager { startTime = startTime == 0 ? DateTime.UtcNow.Ticks : startTime, lifeSpan = lifeSpan, elapsedTime = elapsedTime, pausedTime = pausedTime, mute = mute, paused = false, on = on, actionName = "运行" }, "/classroomControl"))
                return true;
            return false;
        }

        public bool SetPauseStateToNode(long startTime, long pausedTime, long elapsedTime, long lifeSpan, bool mute, bool on)
        {
            if (Notify(new CountdownInvokeStateManager { paused = true, pausedTime = pausedTime, startTime = startTime, on = on, elapsedTime = elapsedTime, lifeSpan = lifeSpan, mute = mute, actionName = "暂停" }, "/classroomControl"))
                return true;
            return false;
        }

        public bool SetFinishStateToNode(long lifeSpan, long elapsedTime, bool mute, bool on)
        {
            if (Notify(new CountdownInvokeStateManager { lifeSpan = lifeSpan, elapsedTime = elapsedTime, on = on, mute = mute, actionName = "结束" }, "/classroomControl"))
                return true;
            return false;
        }
        public bool SetVisibilityToNode(Visibility visibility, long elapsedTime, long lifeSpan, bool mute, long startTime, bool on, bool pause)
        {
            // The switch sets hidden and actionName. With Visibility.None neither is set, so the
            // command carries only the fields assigned on this line.
            var manager = new CountdownInvokeStateManager { on = on, startTime = startTime, elapsedTime = elapsedTime, lifeSpan = lifeSpan, mute = mute, paused = pause };
            switch (visibility)
            {
                case Visibility.DefaultView:
                    manager.hidden = false;
                    manager.actionName = "显示默认窗口";
                    break;
                case Visibility.MiniView:
                    manager.hidden = true;
                    manager.actionName = "显示迷你窗口";
                    break;
                case Visibility.None:
                    break;
                default:
                    // Any value outside the three named cases is rejected before anything is sent.
                    throw new ArgumentOutOfRangeException("visibility", visibility, null);
            }
            if (Notify(manager, "/classroomControl"))
                return true;
            return false;
        }
        public bool CloseToNode(bool mute, bool on, bool hidden = false)
        {
            // lifeSpan -1 makes this state satisfy IsCloseCommand when on is false.
            if (Notify(new CountdownInvokeStateManager { mute = mute, on = on, hidden = hidden, lifeSpan = -1, actionName = "关闭" }, "/classroomControl"))
                return true;
            return false;
        }
        public bool SetMuteToNode(bool mute, long elapsedTime, long lifeSpan, bool on, bool hidden, long startTime, long pausedTime)
        {
            // actionName follows mute, choosing the mute label for true and the unmute label for
            // false.
            if (Notify(new CountdownInvokeStateManager { mute = mute, actionName = mute ? "静音" : "取消静音", elapsedTime = elapsedTime, lifeSpan = lifeSpan, on = on, hidden = hidden, startTime = startTime, pausedTime = pausedTime }, "/classroomControl"))
                return true;
            return false;
        }

        /// <summary>
        /// Returns null instead of throwing when deserialization fails; the string overloads below
        /// pass the result straight to the object predicates.
        /// </summary>
        private CountdownInvokeStateManager ParseToStateObject(string command)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<CountdownInvokeStateManager>(command);
            }
            catch (Exception ex)
            {
                Log.Error("反序列化计时器命令" + command + "时异常.", ex);
                return null;
            }
        }
        /// <summary>
        /// Let script code classify raw command text with the same rules ExecuteCommand applies.
        /// </summary>
        public bool IsPauseStateCommand(string command)
        {
            return IsPauseStateCommand(ParseToStateObject(command));
        }
        public bool IsFinishedCommand(string command)
        {
            return IsFinishedCommand(ParseToStateObject(command));
        }

        public bool IsRunningStateCommand(string command)
        {
            return IsRunningStateCommand(ParseToStateObject(command));
        }

        public bool IsVisibleCommand(string command)
        {
            return IsVisibleCommand(ParseToStateObject(command));
        }
        public bool IsMiniCommand(string command)
        {
            return IsMiniCommand(ParseToStateObject(command));
        }
        /// <summary>
        /// Reads mute straight from the parsed object.
        /// </summary>
        public bool IsMuteTrue(string command)
        {
            return ParseToStateObject(command).mute;
        }
        #endregion
    }
}
