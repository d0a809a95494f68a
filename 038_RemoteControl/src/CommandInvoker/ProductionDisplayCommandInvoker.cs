/*
 * Handles production display commands that arrive as JSON text. Only text containing the quoted
 * type name is accepted, and on the first such command this object becomes the shared instance,
 * loads the IPC client through MEF and connects it. ExecuteCommand parses the command, ignores
 * those whose client is Pc, and picks one action. Close, paging and rotation are serialized and
 * sent to the display process over IPC with retries, while start raises a state change that
 * carries pk. The public Set…State2Node methods build the matching state objects and pass them to
 * Notify with the /presenter path.
 */
using IRemoteControl;
using RemoteControl.InvokeStateManager;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Communication.Interface.Ipc;
using Newtonsoft.Json;
using System.Threading;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof (IProductionDisplayClient))]
    [Export("mobileTeaching", typeof (BaseCommandInvoker))]
    public class ProductionDisplayCommandInvoker : BaseCommandInvoker, IProductionDisplayClient
    {
        #region member

        #region 单例模式

        private static readonly object SyncRoot = new object();
        private static ProductionDisplayCommandInvoker _instance;

        public static ProductionDisplayCommandInvoker Instance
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

        #endregion

        [Import(typeof (IIpcClient), AllowDefault = true)]
        private IIpcClient _ipcClient;

        public IIpcClient IpcClient;

        #endregion

        public override void EnqueueCommand(string cmd)
        {
            // This is a plain substring test on the raw text, so the quoted name matches wherever
            // it appears in the message.
            if (!cmd.Contains("\"ProductionDisplay\""))
            {
                return;
            }
            // Setup runs once: after Instance is set, later commands skip it. The order matters,
            // because IpcClient is copied only after composition has filled _ipcClient, and
            // IpcInit uses IpcClient.
            if (Instance == null)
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
            Console.WriteLine("ProductionDisplayCommandInvoker:" + cmd);
            var productionDisplayObj = Parse<ProductionDisplayInvokeStateManager>(cmd);
            // Commands whose client is Pc, in any letter case, are treated as done without any
            // action.
            if (productionDisplayObj.client.Equals("Pc", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // The order of the tests decides overlaps. For example, {on:true, actionType:"paging",
            // pk:"a"} pages, {on:true, pk:"a"} starts, and {on:false} closes whatever else it
            // holds. A rotation command that also has a non-empty pk is handled as start, since
            // start is tested before rotation.
            if (IsCloseCommand(productionDisplayObj))
            {
                NotifyProcessToClose(productionDisplayObj);
            }
            else if (IsPagingCommand(productionDisplayObj))
            {
                NotifyProcessToPaging(productionDisplayObj);
            }
            else if (IsStartCommand(productionDisplayObj))
            {
                OnStateChanged(InvokeState.ProductionCacheShow_Cmd_Local, productionDisplayObj.pk);//通知开启作品展示UI
            }
            else if (IsRotationCommand(productionDisplayObj))
            {
                NotifyProcessToRotation(productionDisplayObj);
            }
            Console.WriteLine(string.Format("线程:{0} 作品展示模块命令执行成功.", Thread.CurrentThread.ManagedThreadId));
            return true;
        }

        private void LoadCommunicationPart()
        {
            try
            {
                //动态加载Communication.Impl.dll组件
                var serviceCatalog = new AssemblyCatalog(System.Reflection.Assembly.Load("Communication.Impl"));
                var container = new CompositionContainer(serviceCatalog);
                container.ComposeParts(this);
            }
            catch (Exception e)
            {
                Log.Error("加载Communication.Impl.dll组件异常.【作品展示】将会禁用遥控功能.", e);
            }
        }

        #region IPC

        private void IpcInit()
        {
            try
            {
                IpcClient.Error += e => Log.Error("作品展示IPCClient收到错误信息:", e);
                IpcClient.Connect("MobileTeaching_ProductionDisplay", "RemoteControl",
                    "MobileTeaching_ProductionDisplayPort");
            }
            catch (Exception e)
            {
                // The failure is rethrown wrapped, so it reaches the EnqueueCommand call that
                // triggered setup.
                throw new Exception("调用作品展示IpcInit方法时异常.", e);
            }
        }

        private bool IpcCommonSend(string message)
        {
            // The method sends once, then retries up to nine times while the reply contains
            // "false". The test uses tryCount before decrementing, so it passes for values 10 down
            // to 2. Each retry waits 100 ms after sending, about 0.9 s at most, and the result is
            // true when the last reply has no "false".
            var tryCount = 10;
            // Sending goes through the shared Instance, not this object, so every caller uses the
            // client set up on the first command.
            var resultMsg = Instance.IpcClient.Send(message);
            while (resultMsg.Contains("false") && (tryCount--) > 1)
            {
                resultMsg = Instance.IpcClient.Send(message);
                Thread.Sleep(100);
            }
            return !resultMsg.Contains("false");
        }

        private bool IpcCommonSend(ProductionDisplayInvokeStateManager cmdObject)
        {
            var jsonSetting = new JsonSerializerSettings();
            // Null values are left out, so an unset pk, actionType or angle is absent from the
            // JSON; on is a plain bool and is always written.
            jsonSetting.NullValueHandling = NullValueHandling.Ignore;
            var json = JsonConvert.SerializeObject(cmdObject, Formatting.None, jsonSetting);
            return IpcCommonSend(json);
        }
        #endregion

        private bool NotifyProcessToRotation(ProductionDisplayInvokeStateManager cmdObject)
        {
            try
            {
                // The method returns true whenever no exception occurs; the IPC result isSuccess
                // is only logged.
                var isSuccess = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【作品展示】.【旋转】.通知作品展示进程旋转.通知结果:{0}", isSuccess));
                Console.WriteLine(string.Format("【作品展示】.【旋转】.通知作品展示进程旋转.通知结果:{0}", isSuccess));
                Console.WriteLine("【作品展示】.【旋转】.通知作品展示进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception e)
            {
                Logger.Log.Error("【作品展示】.通知作品展示进程旋转时异常.", e);
                Console.WriteLine("【作品展示】.通知作品展示进程旋转时异常." + e.Message + e.StackTrace);
                return false;
            }
        }

        private bool NotifyProcessToPaging(ProductionDisplayInvokeStateManager cmdObject)
        {
            try
            {
                // As with rotation, the IPC outcome is logged, not returned.
                var isSuccess = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【作品展示】.【翻页】.通知作品展示进程翻页.通知结果:{0}", isSuccess));
                Console.WriteLine(string.Format("【作品展示】.【翻页】.通知作品展示进程翻页.通知结果:{0}", isSuccess));
                Console.WriteLine("【作品展示】.【翻页】.通知作品展示进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception e)
            {
                Logger.Log.Error("【作品展示】.通知作品展示进程翻页时异常.", e);
                Console.WriteLine("【作品展示】.通知作品展示进程翻页时异常." + e.Message + e.StackTrace);
                return false;
            }
        }

        private bool NotifyProcessToClose(ProductionDisplayInvokeStateManager cmdObject)
        {
            try
            {
                var isSuccess = IpcCommonSend(cmdObject);
                Logger.Log.Info(string.Format("【作品展示】.【关闭作品展示窗口】.通知作品展示进程关闭作品展示窗口.通知结果:{0}", isSuccess));
                Console.WriteLine(string.Format("【作品展示】.【关闭作品展示窗口】.通知作品展示进程关闭作品展示窗口.通知结果:{0}", isSuccess));
                Console.WriteLine("【作品展示】.【关闭作品展示窗口】.通知作品展示进程.命令:" + JsonConvert.SerializeObject(cmdObject));
                return true;
            }
            catch (Exception e)
            {
                Logger.Log.Error("【作品展示】.通知作品展示进程关闭作品展示窗口时异常.", e);
                Console.WriteLine("【作品展示】.通知作品展示进程关闭作品展示窗口时异常." + e.Message + e.StackTrace);
                return false;
            }
        }

        protected virtual bool IsCloseCommand(ProductionDisplayInvokeStateManager cmdObject)
        {
            // Close depends only on on being false; every other field is ignored.
            return !cmdObject.on;
        }

        protected virtual bool IsPagingCommand(ProductionDisplayInvokeStateManager cmdObject)
        {
            // Paging needs on, an actionType equal to paging in any letter case, and a non-empty
            // pk.
            return cmdObject.on && !string.IsNullOrEmpty(cmdObject.actionType) &&
                   cmdObject.actionType.Equals("paging", StringComparison.CurrentCultureIgnoreCase) &&
                   !string.IsNullOrEmpty(cmdObject.pk);
        }

        protected virtual bool IsRotationCommand(ProductionDisplayInvokeStateManager cmdObject)
        {
            // An angle that is missing, 0 or negative fails this test; with no pk, such a command
            // matches no branch and ExecuteCommand does nothing.
            return cmdObject.on && !string.IsNullOrEmpty(cmdObject.actionType) &&
                   cmdObject.actionType.Equals("rotation", StringComparison.CurrentCultureIgnoreCase) &&
                   cmdObject.angle != null && cmdObject.angle.Value > 0;
        }

        protected virtual bool IsStartCommand(ProductionDisplayInvokeStateManager cmdObject)
        {
            // This is true for every open command with a pk, including paging and rotation ones,
            // which is why ExecuteCommand tests paging first.
            return cmdObject.on && !string.IsNullOrEmpty(cmdObject.pk);
        }

        #region IProductionDisplayClient 成员

        public bool IsCloseCommand(string command)
        {
            // The string overloads parse the text with the base Parse and then apply the same
            // tests.
            return IsCloseCommand(Parse<ProductionDisplayInvokeStateManager>(command));
        }

        public bool IsRotationCommand(string command)
        {
            return IsRotationCommand(Parse<ProductionDisplayInvokeStateManager>(command));
        }

        public bool IsPagingCommand(string command)
        {
            return IsPagingCommand(Parse<ProductionDisplayInvokeStateManager>(command));
        }

        /// <summary>
        /// 改变作品展示UI状态
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public bool SetRotationState2Node(double angle)
        {
            // Builds the shape IsRotationCommand accepts: on, the rotation action type and the
            // angle. No pk is set, so the start test does not match it.
            var obj = new ProductionDisplayInvokeStateManager()
            {
                on = true,
                actionType = "rotation",
                angle = angle,
                actionName = "作品旋转"
            };
            return Notify(obj, "/presenter");
        }

        /// <summary>
        /// 改变作品展示UI状态
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool SetPagingState2Node(string pk)
        {
            var obj = new ProductionDisplayInvokeStateManager()
            {
                on = true,
                actionType = "paging",
                pk = pk,
                actionName = "作品翻页"
            };
            return Notify(obj, "/presenter");
        }

        /// <summary>
        /// 改变作品展示UI状态
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool SetStartState2Node(string pk)
        {
            // No actionType is set, so the start test is the one such an object matches.
            var obj = new ProductionDisplayInvokeStateManager()
            {
                on = true,
                pk = pk,
                actionName = "启动作品展示窗口"
            };
            return Notify(obj, "/presenter");
        }

        /// <summary>
        /// 改变作品展示UI状态
        /// </summary>
        /// <returns></returns>
        public bool SetCloseState2Node()
        {
            // on set to false is the only thing IsCloseCommand checks.
            var obj = new ProductionDisplayInvokeStateManager()
            {
                on = false,
                actionName = "关闭作品展示窗口"
            };
            return Notify(obj, "/presenter");
        }

        #endregion
    }
}
