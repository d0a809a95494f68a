/*
 * Routes record-screen commands between the remote-control server and a separate recording process
 * over IPC, and reports local recording actions to the classroom-control endpoint. EnqueueCommand
 * admits only text containing the quoted RecordScreen key. The first such command makes this
 * object the shared Instance, composes its IPC client from the Communication.Impl assembly and
 * connects it. ExecuteCommand deserializes each queued command, classifies it with the Is*Command
 * checks in a fixed order and forwards it through IpcCommonSend, which serializes without nulls
 * and retries. The Set*State2Node methods go the other way, building state objects in the shapes
 * those checks recognize and passing them to Notify.
 */
using Communication.Interface.Ipc;
using IRemoteControl;
using Newtonsoft.Json;
using RemoteControl.InvokeStateManager;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace RemoteControl.CommandInvoker
{
    /// <summary>
    /// 录屏命令调用者，负责【录屏】模块接收来自遥控服务器命令的执行，以及从IRecordScreenClient接收(发送)命令.
    /// </summary>
    [Export(typeof(IRecordScreenClient))]
    [Export(typeof(BaseCommandInvoker))]
    public class RecordScreenCommandInvoker : BaseCommandInvoker, IRecordScreenClient
    {
        /// <summary>
        /// Lock object used only by the Instance setter.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Shared invoker whose IpcClient every IPC send goes through; stays null until the first
        /// record-screen command reaches EnqueueCommand.
        /// </summary>
        private static RecordScreenCommandInvoker _instance;

        /// <summary>
        /// Assigned by MEF composition in LoadCommunicationPart. AllowDefault lets composition
        /// succeed with null when no IIpcClient export is found. EnqueueCommand copies it to
        /// IpcClient.
        /// </summary>
        [Import(typeof(IIpcClient), AllowDefault = true)]
        private IIpcClient _ipcClient;

        /// <summary>
        /// 录屏IPC客户端.
        /// </summary>
        public IIpcClient IpcClient;

        /// <summary>
        /// 单例实例.
        /// </summary>
        public static RecordScreenCommandInvoker Instance
        {
            get { return _instance; }
            set
            {
                lock (SyncRoot)
                {
                    _instance = value;
                }
            }
        }

        #region[命令调用者核心逻辑]

        /// <summary>
        /// 提交待执行命令.
        /// </summary>
        /// <param name="cmd">命令</param>
        public override void EnqueueCommand(string cmd)
        {
            //非录屏命令，不加入队列.
            if (!cmd.Contains("\"RecordScreen\""))
            {
                // Commands for other modules stop here, so this invoker queues only its own. The
                // test is a plain substring match on the quoted key.
                return;
            }
            // Instance is assigned before composition and connection. This block therefore runs
            // only for the first invoker that sees a record-screen command, even when a later step
            // throws.
            if (Instance == null)
            {
                Instance = this;
                // Composition must run before the copy below, because composition is what assigns
                // _ipcClient.
                this.LoadCommunicationPart();

                this.IpcClient = this._ipcClient;
                // Instance is this object at this point. If IpcInit throws, its wrapped exception
                // leaves EnqueueCommand and the command is not queued.
                Instance.IpcInit();
            }
            base.EnqueueCommand(cmd);
        }

        /// <summary>
        /// 执行命令.
        /// 执行成功返回true;否则返回false.
        /// </summary>
        /// <param name="cmd">待执行的命令.</param>
        protected override bool ExecuteCommand(string cmd)
        {
            Log.Info("RecordScreenCommandInvoker截获命令:" + cmd);
            Console.WriteLine("RecordScreenCommandInvoker截获命令:" + cmd);
            //具体调用逻辑...
            InvokeStateManager.RecordScreenInvokeStateManager cmdObject = this.Parse<InvokeStateManager.RecordScreenInvokeStateManager>(cmd);

            // A command with an empty error whose client is Pc, in any letter case, is accepted
            // without being forwarded. The checks below are exclusive in practice: delete, save
            // and save-share need stop true with a specific cmd, stop needs stop true with no cmd,
            // and pause and start need stop false. For example, {pause:false, stop:false} selects
            // start.
            if (string.IsNullOrEmpty(cmdObject.error) && string.Equals(cmdObject.client, "Pc", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            //解析录屏命令,并执行.
            if (IsDeleteCommand(cmdObject))
            {
                //删除录屏
                NotifyRecordScreenProcessToDelete(cmdObject);
            }
            else if (IsSaveCommand(cmdObject))
            {
                //保存录屏
                NotifyRecordScreenProcessToSave(cmdObject);
            }
            else if (IsSaveShareCommand(cmdObject))
            {
                //保存并分享录屏
                NotifyRecordScreenProcessToSave(cmdObject);
            }
            else if (IsStopCommand(cmdObject))
            {
                //停止录屏
                NotifyRecordScreenProcessToStop(cmdObject);
            }
            else if (IsPauseCommand(cmdObject))
            {
                //暂停录屏
                NotifyRecordScreenProcessToPause(cmdObject);
            }
            else if (IsStartCommand(cmdObject))
            {
                //开始录屏
                this.StartRecordScreenToMenuTool(cmdObject);
            }
            // A command matching no check also reaches here and is reported as executed, for
            // example stop true with cmd autoSave but no targetName.
            Console.WriteLine(string.Format("线程:{0} 录屏模块命令执行成功.",Thread.CurrentThread.ManagedThreadId));
            return true;
        }

        /// <summary>
        /// 通知教师端开始录屏.
        /// </summary>
        public bool SetStartState2Node(string[] audioSrc)
        {
            // Sends pause false and stop false, the shape IsStartCommand treats as start, together
            // with the audio sources. Returns Notify's result.
            if (Notify(new InvokeStateManager.RecordScreenInvokeStateManager { pause = false, stop = false, audioSrc=audioSrc, actionName = "开始录屏" }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通知教师端暂停录屏.
        /// </summary>
        public bool SetPauseState2Node()
        {
            // pause true with stop false is the shape IsPauseCommand recognizes.
            if (Notify(new InvokeStateManager.RecordScreenInvokeStateManager { pause = true, stop = false, actionName = "暂停录屏" }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通知教师端停止录屏.
        /// </summary>
        public bool SetStopState2Node()
        {
            // Only stop is set. With cmd left null the object matches IsStopCommand rather than
            // save or delete.
            if (Notify(new InvokeStateManager.RecordScreenInvokeStateManager { stop = true, actionName = "停止录屏" }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通知教师端保存录屏.
        /// </summary>
        public bool SetSaveState2Node(string targetName)
        {
            // stop true plus cmd autoSave and a target name matches IsSaveCommand; an empty
            // targetName would not.
            if (Notify(new InvokeStateManager.RecordScreenInvokeStateManager { stop = true, cmd = "autoSave", targetName = targetName, actionName = "保存录屏" }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 通知教师端删除录屏.
        /// </summary>
        public bool SetDeleteState2Node()
        {
            // stop true with cmd delete is the shape IsDeleteCommand recognizes.
            if (Notify(new InvokeStateManager.RecordScreenInvokeStateManager { stop = true, cmd = "delete", actionName = "删除录屏" }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查是否为开始命令.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        /// <returns>返回值表示是否为开始命令.</returns>
        protected virtual bool IsStartCommand(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // Start requires both flags to be present: pause false and stop false. A missing stop,
            // as in {pause:false}, returns false.
            if (cmdObject!=null&& cmdObject.pause != null)
            {
                if ((bool)cmdObject.pause == false)
                {
                    if (cmdObject.stop != null)
                    {
                        return !(bool)cmdObject.stop;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 检查是否为暂停命令.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        /// <returns>返回值表示是否为暂停命令.</returns>
        protected virtual bool IsPauseCommand(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // Mirrors the start check with pause true; stop must still be present and false.
            if (cmdObject != null && cmdObject.pause != null)
            {
                if ((bool)cmdObject.pause)
                {
                    if (cmdObject.stop != null)
                    {
                        return !(bool)cmdObject.stop;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 检查是否为结束命令.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        /// <returns>返回值表示是否为结束命令.</returns>
        protected virtual bool IsStopCommand(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // Stop means stop true and no cmd. A stop carrying cmd autoSave or delete is left to
            // the save and delete checks.
            if (cmdObject != null && cmdObject.stop != null)
            {
                if ((bool)cmdObject.stop)
                {
                    return string.IsNullOrEmpty(cmdObject.cmd);
                }
            }
            return false;
        }


        /// <summary>
        /// 检查是否为录屏保存命令.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        /// <returns>返回值表示是否为录屏保存命令.</returns>
        protected virtual bool IsSaveCommand(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            if (cmdObject != null && cmdObject.stop != null)
            {
                // cmd is compared ignoring case under the current culture, so AUTOSAVE also
                // counts. A save without a target name is not a save.
                return (bool)cmdObject.stop && !string.IsNullOrEmpty(cmdObject.cmd) && string.Equals(cmdObject.cmd, "autoSave", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(cmdObject.targetName);
            }
            return false;
        }

        /// <summary>
        /// 通知教师端分享窗口已打开/关闭.
        /// </summary>
        public bool SetShareState2Node(bool share)
        {
            // Sets only on, cmd share and the action name. stop stays null, so none of the
            // stop-based checks would match this object.
            return Notify(new InvokeStateManager.RecordScreenInvokeStateManager { on = share, cmd = "share", actionName = "分享录屏" }, "/classroomControl");
        }

        /// <summary>
        /// 检查是否为录屏保存并分享命令: a save whose cmd is "autoSaveShare".
        /// </summary>
        protected virtual bool IsSaveShareCommand(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // cmdObject?.stop == true is false both for a null object and for a null stop, so no
            // separate null checks are needed.
            return cmdObject?.stop == true && string.Equals(cmdObject.cmd, "autoSaveShare", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(cmdObject.targetName);
        }

        public bool IsSaveShareCommand(string command)
        {
            // A parse failure comes back as null, which the check turns into false.
            return IsSaveShareCommand(ParseToStateObject(command));
        }

        /// <summary>
        /// 检查是否为录屏删除命令.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        /// <returns>返回值表示是否为录屏删除命令.</returns>
        protected virtual bool IsDeleteCommand(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            if (cmdObject != null && cmdObject.stop != null)
            {
                return (bool)cmdObject.stop && !string.IsNullOrEmpty(cmdObject.cmd) && string.Equals(cmdObject.cmd, "delete", StringComparison.CurrentCultureIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// 开始录屏
        /// </summary>
        private bool StartRecordScreenToMenuTool(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // The IPC send and its retries run on a pool thread while OnStateChanged runs on the
            // caller's thread. Their relative order is not fixed, and the task is neither awaited
            // nor used for the result.
            Task.Factory.StartNew(() => //连接工具之间变换数据有耗时操作，必需异步处理，以免本线程阻塞；
            {
                this.NotifyRecordScreenProcessToResume(cmdObject);
            });
            // 开始录屏
            bool result = this.OnStateChanged(InvokeState.Set, "FromRemoteControl");
            Logger.Log.Info("【录屏】.已通知教师端启动并开始录屏.");
            Console.WriteLine("【录屏】.已通知教师端启动并开始录屏.");

            // The result comes from OnStateChanged alone.
            return result;
        }
        #endregion

        #region[录屏模块进程之间通信.]

        /// <summary>
        /// 加载通信模块.
        /// </summary>
        private void LoadCommunicationPart()
        {
            try
            {
                // Builds a container over the assembly loaded by the name Communication.Impl and
                // satisfies this object's imports from it, which assigns _ipcClient.
                AttributedModelServices.ComposeParts(new CompositionContainer(new AssemblyCatalog(Assembly.Load("Communication.Impl"))), this);
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed. _ipcClient keeps its null value, and the
                // caller goes on to IpcInit.
                Log.Error("加载Communication.Impl.dll组件异常.【录屏】将会禁用遥控功能.", ex);
            }
        }
        /// <summary>
        /// 录屏IPC连接初始化.
        /// </summary>
        private void IpcInit()
        {
            try
            {
                // The handler is attached before Connect, so errors the client raises from
                // connecting onward are logged.
                this.IpcClient.Error += e =>
                {
                    Log.Error("录屏IPCClient收到错误信息:", e);
                };
                IpcClient.Connect("RecordScreen", "RemoteControl", "RecordScreenPort");
            }
            catch (Exception ex)
            {
                // Any failure, including a null IpcClient, is rethrown with the original as the
                // inner exception.
                throw new Exception("调用录屏IpcInit方法时异常.", ex);
            }
        }

        //录屏模块发送命令的统一方法.
        /// <summary>
        /// 发送录屏命令，失败时重发.
        /// </summary>
        /// <param name="message">录屏命令序列化好的字符串.</param>
        private bool IpcCommonSend(string message)
        {
            // One send plus up to nine retries. The loop test decrements count from 10 and fails
            // once count is 1, giving at most ten sends and nine 100 ms sleeps.
            int count = 10;//最大重发送数量.
            // Sends through Instance's client rather than this object's, so EnqueueCommand must
            // already have set Instance.
            var response = Instance.IpcClient.Send(message);
            // A reply containing the text false anywhere counts as a failed send.
            while (response.Contains("false") && count-- > 1)
            {
                response = Instance.IpcClient.Send(message);
                Thread.Sleep(100);
            }
            // After the last attempt, the same substring test gives the result.
            return !response.Contains("false");
        }

        /// <summary>
        /// 序列化录屏命令并发送.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        private bool IpcCommonSend(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            JsonSerializerSettings jsonSetting = new JsonSerializerSettings();
            // Null properties are omitted. A pause object, for example, is sent without cmd or
            // targetName keys.
            jsonSetting.NullValueHandling = NullValueHandling.Ignore;//忽略空值的序列号
            var message = JsonConvert.SerializeObject(cmdObject, Formatting.None, jsonSetting);
            return IpcCommonSend(message);
        }

        /// <summary>
        /// 通知录屏进程开始/恢复录屏.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        private bool NotifyRecordScreenProcessToResume(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // Each Notify* method follows the same pattern: send, log the send result, then return
            // true unless an exception was thrown. A send that used up its retries still yields
            // true.
            try
            {
                //发送恢复命令
                bool success = IpcCommonSend(cmdObject);

                Logger.Log.Info(string.Format("【录屏】.【恢复录屏】.通知录屏进程恢复录屏.通知结果:{0}", success));
                Console.WriteLine(string.Format("【录屏】.【恢复录屏】.通知录屏进程恢复录屏.通知结果:{0}", success));
                Console.WriteLine("【录屏】.【恢复录屏】.通知录屏进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【录屏】.通知录屏进程恢复录屏时异常.", ex);
                Console.WriteLine("【录屏】.通知录屏进程恢复录屏时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 通知录屏进程暂停.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        private bool NotifyRecordScreenProcessToPause(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // Same pattern as the resume method; the pause object is forwarded unchanged.
            try
            {
                bool success = IpcCommonSend(cmdObject);

                Logger.Log.Info(string.Format("【录屏】.【暂停录屏】.通知录屏进程暂停录屏.通知结果:{0}", success));
                Console.WriteLine(string.Format("【录屏】.【暂停录屏】.通知录屏进程暂停录屏.通知结果:{0}", success));
                Console.WriteLine("【录屏】.【暂停录屏】.通知录屏进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【录屏】.通知录屏进程暂停录屏时异常.", ex);
                Console.WriteLine("【录屏】.通知录屏进程暂停录屏时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 通知录屏进程停止.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        private bool NotifyRecordScreenProcessToStop(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            // Same pattern; the stop object is forwarded unchanged.
            try
            {
                bool success = IpcCommonSend(cmdObject);

                Logger.Log.Info(string.Format("【录屏】.【停止录屏】.通知录屏进程停止录屏.通知结果:{0}", success));
                Console.WriteLine(string.Format("【录屏】.【停止录屏】.通知录屏进程停止录屏.通知结果:{0}", success));
                Console.WriteLine("【录屏】.【停止录屏】.通知录屏进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【录屏】.通知录屏进程停止录屏时异常.", ex);
                Console.WriteLine("【录屏】.通知录屏进程停止录屏时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 通知录屏进程保存.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        private bool NotifyRecordScreenProcessToSave(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            try
            {
                // Serves both save and save-share commands, which differ only in the cmd value
                // forwarded.
                bool success = IpcCommonSend(cmdObject);

                Logger.Log.Info(string.Format("【录屏】.【保存录屏】.通知录屏进程保存录屏.通知结果:{0}", success));
                Console.WriteLine(string.Format("【录屏】.【保存录屏】.通知录屏进程保存录屏.通知结果:{0}", success));
                Console.WriteLine("【录屏】.【保存录屏】.通知录屏进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【录屏】.通知录屏进程保存录屏时异常.", ex);
                Console.WriteLine("【录屏】.通知录屏进程保存录屏时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 通知录屏进程删除.
        /// </summary>
        /// <param name="cmdObject">录屏命令</param>
        private bool NotifyRecordScreenProcessToDelete(InvokeStateManager.RecordScreenInvokeStateManager cmdObject)
        {
            try
            {
                // Same pattern; the delete object is forwarded unchanged.
                bool success = IpcCommonSend(cmdObject);

                Logger.Log.Info(string.Format("【录屏】.【删除录屏】.通知录屏进程删除录屏.通知结果:{0}", success));
                Console.WriteLine(string.Format("【录屏】.【删除录屏】.通知录屏进程删除录屏.通知结果:{0}", success));
                Console.WriteLine("【录屏】.【删除录屏】.通知录屏进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【录屏】.通知录屏进程删除录屏时异常.", ex);
                Console.WriteLine("【录屏】.通知录屏进程删除录屏时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region[录屏模块对外开放接口实现.]

        /// <summary>
        /// 将命令行字符串命令解析为录屏状态管理对象.
        /// </summary>
        /// <param name="command">命令行字符串命令.</param>
        private RecordScreenInvokeStateManager ParseToStateObject(string command)
        {
            try
            {
                // Any deserialization exception is logged with the command text and turned into
                // null.
                return JsonConvert.DeserializeObject<InvokeStateManager.RecordScreenInvokeStateManager>(command);
            }
            catch (Exception ex)
            {
                Log.Error("反序列化录屏命令" + command + "时异常.", ex);
                return null;
            }
        }

        /// <summary>
        /// 检查是否为开始命令.
        /// </summary>
        /// <param name="command">命令行字符串命令.</param>
        /// <returns>返回值表示是否为开始命令.</returns>
        public bool IsStartCommand(string command)
        {
            // Lets callers classify raw command text; text that fails to deserialize yields false.
            return IsStartCommand(ParseToStateObject(command));
        }

        /// <summary>
        /// 检查是否为暂停命令.
        /// </summary>
        /// <param name="command">命令行字符串命令.</param>
        /// <returns>返回值表示是否为暂停命令.</returns>
        public bool IsPauseCommand(string command)
        {
            return IsPauseCommand(ParseToStateObject(command));
        }

        /// <summary>
        /// 检查是否为结束命令.
        /// </summary>
        /// <param name="command">命令行字符串命令.</param>
        /// <returns>返回值表示是否为结束命令.</returns>
        public bool IsStopCommand(string command)
        {
            return IsStopCommand(ParseToStateObject(command));
        }

        /// <summary>
        /// 检查是否为录屏保存命令.
        /// </summary>
        /// <param name="command">命令行字符串命令.</param>
        /// <returns>返回值表示是否为录屏保存命令.</returns>
        public bool IsSaveCommand(string command)
        {
            return IsSaveCommand(ParseToStateObject(command));
        }

        /// <summary>
        /// 检查是否为录屏删除命令.
        /// </summary>
        /// <param name="command">命令行字符串命令.</param>
        /// <returns>返回值表示是否为录屏删除命令.</returns>
        public bool IsDeleteCommand(string command)
        {
            return IsDeleteCommand(ParseToStateObject(command));
        }

        /// <summary>
        /// 将命令字符串解析为一个类型对象.
        /// </summary>
        /// <param name="command">命令字符串.</param>
        public T ParseObject<T>(string command)
            where T : BaseInvokeStateManager
        {
            // Gives callers access to the base Parse for any BaseInvokeStateManager subtype.
            return base.Parse<T>(command);
        }
        #endregion
    }
}
