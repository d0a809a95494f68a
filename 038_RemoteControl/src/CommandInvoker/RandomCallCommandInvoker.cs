/*
 * Filters incoming command strings down to roll-call ("SelectStudent") commands and dispatches
 * them to the teacher side, the roll-call process over IPC, or the node. The first instance to
 * receive such a command becomes the shared Instance, composes its IPC client from the
 * Communication.Impl assembly and connects it, then every command is passed to the base queue.
 * ExecuteCommand parses each queued command and classifies it by the combination of on,
 * randomSelect, selected and score. The public *ToNode methods build those same flag combinations
 * for outgoing notifications. The IPC helpers always reach the client through Instance, not this.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using Communication.Interface.Ipc;
using IRemoteControl;
using RemoteControl.InvokeStateManager;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof(IRandomCallClient))]
    [Export(typeof (BaseCommandInvoker))]
    public class RandomCallCommandInvoker : BaseCommandInvoker, IRandomCallClient
    {
        /// <summary>
        /// Only the Instance setter takes this lock; the getter reads the field directly.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private static RandomCallCommandInvoker _instance = null;

        public static RandomCallCommandInvoker Instance
        {
            get
            {
                return RandomCallCommandInvoker._instance;
            }
            set
            {
                lock (RandomCallCommandInvoker.SyncRoot)
                {
                    RandomCallCommandInvoker._instance = value;
                }
            }
        }

        /// <summary>
        /// Filled by ComposeParts in LoadCommunicationPart; with AllowDefault it stays null when no
        /// IIpcClient export is found.
        /// </summary>
        [Import(typeof (IIpcClient), AllowDefault = true)]
        private IIpcClient _ipcClient;

        /// <summary>
        /// Copied from _ipcClient during first-time setup; every IPC send reads it through
        /// Instance.
        /// </summary>
        public IIpcClient IpcClient;

        public override void EnqueueCommand(string cmd)
        {
            // Any command string that does not contain "SelectStudent" is ignored and never
            // queued.
            if (!cmd.Contains("SelectStudent")) return;
            // Setup runs only while Instance is null. IpcClient must be copied before IpcInit,
            // which uses it. If composition failed, IpcInit throws out of this method, but
            // Instance stays set, so later commands skip setup.
            if (Instance == null)
            {
                Instance = this;

                //加载并组装点名遥控部分的组件.
                Instance.LoadCommunicationPart();
                Instance.IpcClient = this._ipcClient;
                //初始化
                Instance.IpcInit();
            }
            base.EnqueueCommand(cmd);
        }

        protected override bool ExecuteCommand(string cmd)
        {
            Log.Info("RandomCallCommandInvoker截获命令:" + cmd);
            // A "Pc" client (any case) returns true with no effect, and on == false closes. Ready,
            // start-random and completed are exclusive branches, while evaluation is tested
            // separately. For example, {on:true, randomSelect:false, selected:{..}, score:3} fails
            // the completed test because score has a value, but matches evaluation.
            var cmdObject = Parse<RandomCallInvokeStateManager>(cmd);

            //我们不玩鸟远距离遥控啦.没啥用处,但是调试时却是帅炸了.
            if (cmdObject.client.Equals("Pc", StringComparison.OrdinalIgnoreCase))return true;
            //关闭点名.
            if (IsCloseCommand(cmdObject)) return this.CloseToMenuTool();
            //准备开始点名.
            if (IsReadyCommand(cmdObject)) this.ReadyToMenuTool(cmdObject.on, cmdObject.randomSelect.Value, cmdObject.selected);
            //开始进行随机选择名单.
            else if (IsRandomSelectCommand(cmdObject)) this.NotifyRandomCallProcessToStartRandom(cmdObject.on, cmdObject.randomSelect.Value, cmdObject.selected);
            //随机选择完成.
            else if (IsRandomSelectCompletedCommand(cmdObject)) this.RandomSelectCompletedToNode(cmdObject.selected.uname, cmdObject.selected.uid);
            //开始执行评分.
            if (IsEvaluationCommand(cmdObject)) this.NotifyRandomCallProcessToEvaluate(cmdObject.on, cmdObject.randomSelect.Value, cmdObject.selected, cmdObject.score.Value);
            // Reached by every non-close command, matched or not; the helpers' results are
            // discarded and true is returned.
            Console.WriteLine(string.Format("线程:{0} 点名模块命令执行成功.", System.Threading.Thread.CurrentThread.ManagedThreadId));
            return true;
        }

        protected virtual bool IsCloseCommand(RandomCallInvokeStateManager cmdObject)
        {
            // on == false closes whatever the other fields hold.
            return !cmdObject.on; //没有任何额外信息的{on:false}被视为关闭命令.
        }

        protected virtual bool IsReadyCommand(RandomCallInvokeStateManager cmdObject)
        {
            // A missing randomSelect fails this and every other non-close predicate, so such a
            // command does nothing.
            return cmdObject.on && cmdObject.randomSelect.HasValue && cmdObject.randomSelect.Value == false && cmdObject.selected == null; //我们使用显式的selected属性是否为空及randomSelect值进行复合判断来决定是否是【准备点名】命令.
        }

        protected virtual bool IsRandomSelectCommand(RandomCallInvokeStateManager cmdObject)
        {
            return cmdObject.on && cmdObject.randomSelect.HasValue && cmdObject.randomSelect.Value && cmdObject.selected == null; //我们使用显式的selected属性是否为空及randomSelect值进行复合判断来决定是否是【开始随机选择】命令.
        }

        protected virtual bool IsRandomSelectCompletedCommand(RandomCallInvokeStateManager cmdObject)
        {
            // The absent score is what separates completion from evaluation, which otherwise share
            // every condition.
            return cmdObject.on && cmdObject.randomSelect.HasValue && cmdObject.randomSelect.Value == false && cmdObject.selected != null && !cmdObject.score.HasValue; //我们使用显式的selected属性是否不为空及randomSelect值进行复合判断来决定是否是【随机选择包含选择结果的完成】命令.
        }

        protected virtual bool IsEvaluationCommand(RandomCallInvokeStateManager cmdObject)
        {
            // score is nullable here; a negative score matches no predicate.
            return cmdObject.on && cmdObject.randomSelect.HasValue && cmdObject.randomSelect.Value == false && cmdObject.selected != null && cmdObject.score.HasValue && cmdObject.score >= 0; //我们使用显式的selected属性是否为空及randomSelect值进行复合判断来决定是否是【给被选中的同学评分】命令.
        }

        #region Command.

        /// <summary>
        /// Returns whatever OnStateChanged reports; its exceptions propagate to ExecuteCommand.
        /// </summary>
        private bool ReadyToMenuTool(bool on, bool randomSelect, UserInfo selected)
        {
            #region 通知教师端启动窗口,处于请准备镓镓状态中.

            var pipeState = OnStateChanged(InvokeState.Ready, null); //同步方法调用,会阻塞本方法继续向下执行,直到教师端消息处理完毕.
            Logger.Log.Info("【点名】.【准备】.已通知教师端启动窗口.");
            Console.WriteLine("【点名】.【准备】.已通知教师端启动窗口.");
            #endregion

            return pipeState;
        }

        private bool CloseToMenuTool()
        {
            // Unlike ReadyToMenuTool, any exception from OnStateChanged is logged and turned into
            // false.
            try
            {
                var pipeState = OnStateChanged(InvokeState.Closed, null); //同步方法调用,会阻塞本方法继续向下执行,直到教师端消息处理完毕.
                Logger.Log.Info("【抢答】.已通知教师端关闭窗口.");
                Console.WriteLine("【抢答】.已通知教师端关闭窗口.");
                return pipeState;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【抢答】.通知教师端关闭窗口时异常.", ex);
                return false;
            }
        }

        #endregion

        #region private methods.

        private void LoadCommunicationPart()
        {
            try
            {
                // Composes parts from the assembly named Communication.Impl into this object,
                // which fills _ipcClient. A missing assembly or a composition error is logged and
                // swallowed, leaving _ipcClient null.
                var aggregateCatalog = new AggregateCatalog();
                aggregateCatalog.Catalogs.Add(new AssemblyCatalog(Assembly.Load("Communication.Impl")));
                var container = new CompositionContainer(aggregateCatalog);
                container.ComposeParts(this);
            }
            catch (Exception ex)
            {
                Log.Error("加载Communication.Impl.dll组件异常.【点名】将会禁用遥控功能.", ex);
            }
        }

        private void IpcInit()
        {
            try
            {
                // The error handler is attached before Connect is called.
                IpcClient.Error += e => Log.Error("点名IPCClient收到错误信息:", e);
                IpcClient.Connect("RandomCall", "RemoteControl", "RandomCallPort");
            }
            catch (Exception ex)
            {
                // Any failure, including a null IpcClient, is rethrown wrapped and leaves
                // EnqueueCommand.
                throw new Exception("调用点名IpcInit方法时异常.", ex);
            }
        }

        private bool NotifyRandomCallProcessToStartRandom(bool on, bool randomSelect, UserInfo selected)
        {
            //开始点名.通知点名进程开始计算哪些人被选中,结果显示在显示终端的点名列表上.
            int count = 10; //10次超时时间.
            try
            {
                var resp = Instance.IpcClient.Send("Start");
                // Resends only while the reply contains "false". The count-- > 1 test passes for
                // 10 down to 2, giving at most 9 retries (10 sends in all), with a 100 ms sleep
                // after each retry. The method returns true even if the last reply still contains
                // "false".
                while (resp.Contains("false") && count-- > 1)
                {
                    resp = Instance.IpcClient.Send("Start");
                    System.Threading.Thread.Sleep(100);
                }
                Logger.Log.Info("【点名】.【开始】.通知点名进程开始点名.通知结果:" + resp);
                Console.WriteLine("【点名】.【开始】.通知点名进程开始点名.通知结果:" + resp);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【点名】.通知教师端开始点名时异常.", ex);
                Console.WriteLine("【点名】.通知教师端开始点名时异常." + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private bool NotifyRandomCallProcessToEvaluate(bool on, bool randomSelect, UserInfo selected, int score)
        {
            // These checks sit outside the try, so they throw to the caller instead of returning
            // false.
            if (selected == null) throw new ArgumentNullException("selected");
            if (score < 0) throw new ArgumentOutOfRangeException("score", "参数必须大于等于零.");

            try
            {
                // Sends only the fixed string; selected and score are not included, and the reply
                // is ignored.
                Instance.IpcClient.Send("Evaluation");
                Logger.Log.Info("【点名】.已通知点名进程已评分.");
                Console.WriteLine("【点名】.已通知点名进程已评分.");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【点名】.通知教师端评分时异常.", ex);
                return false;
            }
        }

        #endregion

        #region notify node.

        /// <summary>
        /// Each node notifier posts to "/classroomControl" one of the state shapes the Is*Command
        /// predicates recognise, and returns Notify's result.
        /// </summary>
        public bool CloseToNode()
        {
            if (Notify(new RandomCallInvokeStateManager() { on = false }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        public bool ReadyToNode()
        {
            if (Notify(new RandomCallInvokeStateManager() { on = true, randomSelect = false, selected = null }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        public bool RandomSelectToNode()
        {
            if (Notify(new RandomCallInvokeStateManager() { on = true, randomSelect = true, selected = null }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        public bool RandomSelectCompletedToNode(string uname, string uid)
        {
            // Takes uname before uid, the reverse of EvaluateToNode's order.
            if (Notify(new RandomCallInvokeStateManager() { on = true, randomSelect = false, selected = new UserInfo() { uid = uid, uname = uname } }, "/classroomControl"))
            {
                Logger.Log.Info("【点名】.【随机选择完成】.通知结果:" + uname);
                Console.WriteLine("【点名】.【随机选择完成】.通知结果:" + uname);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The score makes this shape match IsEvaluationCommand rather than
        /// IsRandomSelectCompletedCommand.
        /// </summary>
        public bool EvaluateToNode(string uid, string uname, int score)
        {
            if (Notify(new RandomCallInvokeStateManager() { on = true, randomSelect = false, selected = new UserInfo() { uid = uid, uname = uname }, score = score }, "/classroomControl"))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
