/*
 * Routes race-to-answer commands to a separate answering process over IPC and to the teacher-side
 * window through state-change events. EnqueueCommand drops command text that lacks "Race". On the
 * first command it accepts, it makes this object the shared Instance, fills its IPC client by
 * composing parts from the Communication.Impl assembly, and connects. ExecuteCommand then parses
 * each command, skips ones sent by the "Pc" client, and picks close, ready, start or evaluation by
 * testing on, id, startTime, winner and score. The script-facing methods build the same state
 * shape and hand it to Notify.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Threading;
using Communication.Interface.Ipc;
using IRemoteControl;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof(IAnswerFirstClient))]
    [Export(typeof(BaseCommandInvoker))]
    public class AnswerFirstCommandInvoker : BaseCommandInvoker, IAnswerFirstClient
    {
        public override void EnqueueCommand(string cmd)
        {
            if (!cmd.Contains("Race")) return;

            // Setup runs once; later commands see a non-null Instance and go straight to the
            // queue. The order matters: composition fills _ipcClient, which must be copied to
            // IpcClient before IpcInit attaches its error handler and connects.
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
            Log.Info("AnswerFirstCommandInvoker截获命令:" + cmd);
            var cmdObject = Parse<InvokeStateManager.AnswerFirstInvokeStateManager>(cmd);
            //教师端发送的命令由教师端模块拦截处理
            if (cmdObject.client.Equals("Pc", StringComparison.OrdinalIgnoreCase))
                return true;

            // Close returns the teacher-window result directly. The other branches ignore their
            // notify results and fall through to report success. A command that matches none of
            // them, such as on true with a missing or zero startTime, still counts as executed.
            if (IsCloseCommand(cmdObject))
                return CloseToMenuTool();

            if (IsReadyCommand(cmdObject))
                ReadyToMenuTool(cmdObject.id);
            else if (IsStartAnswerCommand(cmdObject))
                NotifyAnswerFirstProcessToStartAnswer(cmdObject.id, cmdObject.startTime.Value);
            else if (IsEvaluationCommand(cmdObject))
                NotifyAnswerFirstProcessToEvaluate(cmdObject.id, cmdObject.startTime.Value, cmdObject.winner, cmdObject.score.Value);

            Console.WriteLine(string.Format("线程:{0} 抢答模块命令执行成功.", Thread.CurrentThread.ManagedThreadId));
            return true;
        }

        /// <summary>
        /// With on false, a null or empty id means close and any other id means ready (see
        /// IsReadyCommand), so every on-false command is exactly one of the two.
        /// </summary>
        protected virtual bool IsCloseCommand(InvokeStateManager.AnswerFirstInvokeStateManager cmdObject)
        {
            return (false == cmdObject.on) && String.IsNullOrEmpty(cmdObject.id);
        }

        protected virtual bool IsReadyCommand(InvokeStateManager.AnswerFirstInvokeStateManager cmdObject)
        {
            return (false == cmdObject.on) && !String.IsNullOrEmpty(cmdObject.id);
        }

        /// <summary>
        /// A missing startTime is treated as -1, so it fails the above-zero test. Winner separates
        /// start from evaluation: {on: true, id: "q1", startTime: 5} with no winner starts
        /// answering, while the same with a winner and score 0 evaluates. A winner with no score
        /// matches neither.
        /// </summary>
        protected virtual bool IsStartAnswerCommand(InvokeStateManager.AnswerFirstInvokeStateManager cmdObject)
        {
            return (true == cmdObject.on) && (!string.IsNullOrEmpty(cmdObject.id))
                && ((cmdObject.startTime.HasValue ? cmdObject.startTime.Value : -1) > 0) && (cmdObject.winner == null);
        }

        protected virtual bool IsEvaluationCommand(InvokeStateManager.AnswerFirstInvokeStateManager cmdObject)
        {
            return (true == cmdObject.on) && (!string.IsNullOrEmpty(cmdObject.id))
                && ((cmdObject.startTime.HasValue ? cmdObject.startTime.Value : -1) > 0)
                && (cmdObject.winner != null) && cmdObject.score != null && cmdObject.score >= 0;
        }

        private bool ReadyToMenuTool(string id)
        {
            // The question id goes to OnStateChanged with the Ready state; ExecuteCommand does not
            // use the returned result.
            bool isSucessed = OnStateChanged(InvokeState.Ready, id);
            Logger.Log.Info("【抢答】.【准备】.已通知教师端启动窗口.");
            Console.WriteLine("【抢答】.【准备】.已通知教师端启动窗口.");
            return isSucessed;
        }
        private bool CloseToMenuTool()
        {
            // Exceptions from OnStateChanged are logged and turned into false, which
            // ExecuteCommand returns as the command's outcome.
            try
            {
                var isSucessed = OnStateChanged(InvokeState.Close, null);
                Logger.Log.Info("【抢答】.已通知教师端关闭窗口.");
                Console.WriteLine("【抢答】.已通知教师端关闭窗口.");
                return isSucessed;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【抢答】.通知教师端关闭窗口时异常.", ex);
                return false;
            }
        }
        /// <summary>
        /// Filled by MEF composition in LoadCommunicationPart; AllowDefault lets composition leave
        /// it at its default instead of failing when no IIpcClient export exists.
        /// </summary>
        [Import(typeof(IIpcClient), AllowDefault = true)]
        private IIpcClient _ipcClient;
        /// <summary>
        /// Set by the first object that accepts a command. The notify methods send through
        /// Instance.IpcClient rather than through this object's own field.
        /// </summary>
        private static AnswerFirstCommandInvoker _instance;
        private static readonly object SyncRoot = new object();
        public static AnswerFirstCommandInvoker Instance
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
                // Loads Communication.Impl by name and composes this object so the import above is
                // satisfied; a load or composition failure is only logged.
                AttributedModelServices.ComposeParts(new CompositionContainer(new AssemblyCatalog(Assembly.Load("Communication.Impl"))), this);
            }
            catch (Exception ex)
            {
                Log.Error("加载Communication.Impl.dll组件异常.【抢答】将会禁用遥控功能.", ex);
            }
        }
        private void IpcInit()
        {
            try
            {
                IpcClient.Error += (e) =>
                {
                    Log.Error("抢答IPCClient收到错误信息:", e);
                };
                // Connects as AnswerFirst to RemoteControl on AnswerFirstPort. Any failure in
                // handler setup or connecting is rethrown wrapped, so it reaches the caller of
                // EnqueueCommand.
                IpcClient.Connect("AnswerFirst", "RemoteControl", "AnswerFirstPort");
            }
            catch (Exception ex)
            {
                throw new Exception("调用抢答IpcInit方法时异常.", ex);
            }
        }

        private bool NotifyAnswerFirstProcessToStartAnswer(string id, long startTime)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            if (startTime <= 0)
                throw new ArgumentOutOfRangeException("startTime", "参数必须大于零.");

            // Allows up to 10 sends in all: the loop resends while the reply contains "false", and
            // count-- > 1 permits 9 retries (count 10 down to 2), each followed by a 100 ms pause.
            // The method returns true whatever the last reply was; only an exception yields false.
            int count = 10;
            try
            {
                var result = Instance.IpcClient.Send("Start");
                while (result.Contains("false") && count-- > 1)
                {
                    result = Instance.IpcClient.Send("Start");
                    Thread.Sleep(100);
                }
                Logger.Log.Info("【抢答】.【开始】.通知抢答进程开始抢答.通知结果:" + result);
                Console.WriteLine("【抢答】.【开始】.通知抢答进程开始抢答.通知结果:" + result);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【抢答】.通知教师端开始抢答时异常.", ex);
                Console.WriteLine("【抢答】.通知教师端开始抢答时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private bool NotifyAnswerFirstProcessToEvaluate(string id, long startTime, UserInfo winner, int score)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            if (startTime <= 0)
                throw new ArgumentOutOfRangeException("startTime", "参数必须大于零.");
            if (winner == null)
                throw new ArgumentNullException("winner");
            if (score < 0)
                throw new ArgumentOutOfRangeException("score", "参数必须大于等于零.");
            // Winner and score are only validated here. What is sent is the fixed text
            // "Evaluation", once and without retries.
            try
            {
                Instance.IpcClient.Send("Evaluation");
                Logger.Log.Info("【抢答】.已通知抢答进程已评分.");
                Console.WriteLine("【抢答】.已通知抢答进程已评分.");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【抢答】.通知教师端评分时异常.", ex);
                return false;
            }
        }

        #region 供Js调用方法

        /// <summary>
        /// Builds on false with no id, the shape IsCloseCommand classifies as close.
        /// </summary>
        public bool CloseToNode()
        {
            if (Notify(new InvokeStateManager.AnswerFirstInvokeStateManager { on = false }, "/classroomControl"))
                return true;
            return false;
        }

        /// <summary>
        /// An on-false state with a non-empty id is what IsReadyCommand accepts.
        /// </summary>
        public bool ReadyToNode(string id)
        {
            if (Notify(new InvokeStateManager.AnswerFirstInvokeStateManager { id = id, on = false }, "/classroomControl"))
                return true;
            return false;
        }

        /// <summary>
        /// Sets on true plus a winner, so the state satisfies IsEvaluationCommand when id is
        /// non-empty, startTime is above zero and score is zero or more.
        /// </summary>
        public bool EvaluateToNode(string id, long startTime, string uid, string uname, int score)
        {
            if (Notify(new InvokeStateManager.AnswerFirstInvokeStateManager { id = id, startTime = startTime, winner = new UserInfo { uid = uid, uname = uname }, score = score, on = true }, "/classroomControl"))
                return true;
            return false;
        }
        #endregion
    }
}
