/*
 * Handles stroke control commands that arrive as JSON text. Only text containing the quoted type
 * name is queued, and each executed command whose client is not Pc raises events for the stroke
 * action, color and size it carries. The three checks are independent, so one command can raise
 * several events or none. The Set…2Node methods build objects holding one of these settings and
 * pass them to Notify with the /presenter path.
 */
using IRemoteControl;
using RemoteControl.InvokeStateManager;
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading;

namespace RemoteControl.CommandInvoker
{
    /// <summary>
    /// 笔画控制指令执行模块
    /// </summary>
    [Export(typeof(IStrokeControlClient))]
    [Export("mobileTeaching",typeof(BaseCommandInvoker))]
    public class StrokeControlCommandInvoker : BaseCommandInvoker, IStrokeControlClient
    {
        #region 单例模式

        private static readonly object SyncRoot = new object();
        private static StrokeControlCommandInvoker _instance;

        public static StrokeControlCommandInvoker Instance
        {
            get {return _instance;}
            set
            {
                lock (SyncRoot)
                {
                    _instance = value;
                }
            }
        }

        #endregion
        public override void EnqueueCommand(string cmd)
        {
            // This is a substring test on the raw text; unlike the production display invoker, no
            // setup runs before queueing.
            if (!cmd.Contains("\"StrokeControl\""))
            {
                return;
            }
            base.EnqueueCommand(cmd);    
        }

        protected override bool ExecuteCommand(string cmd)
        {
            Console.WriteLine("StrokeControlCommandInvoker:" + cmd);
            var obj = Parse<StrokeControlInvokeStateManager>(cmd);

            // Commands from the Pc client, compared without regard to letter case, are treated as
            // done without raising any event.
            if (obj.client.Equals("Pc", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // A command that holds both an action and a color raises both events, the action
            // first.
            if (obj.strokeAction != null)
            {
                OnStrokeActionChanged(obj.strokeAction.Value);
            }
            // An empty color string counts as absent.
            if (!string.IsNullOrEmpty(obj.color))
            {
                OnStrokeColorChanged(obj.color);
            }
            // The size event is raised only when both width and height are present; a command with
            // just a width raises nothing for size.
            if (obj.width != null && obj.height != null)
            {
                OnStrokeSizeChanged(obj.width, obj.height);
            }
            Console.WriteLine(string.Format("线程:{0} 笔迹同步模块命令执行成功.", Thread.CurrentThread.ManagedThreadId));
            return true;
        }

        public event Action<StrokeActionEnum> StrokeActionChanged;
        public event Action<string> StrokeColorChanged;
        public event Action<double?, double?> StrokeSizeChanged;

        protected virtual void OnStrokeActionChanged(StrokeActionEnum actionEnum)
        {
            try
            {
                // All three raisers swallow subscriber exceptions without logging, so a failing
                // handler neither stops the later checks in ExecuteCommand nor shows up in the
                // log.
                var handler = StrokeActionChanged;
                if (handler != null)
                {
                    handler(actionEnum);
                }
            }
            catch (Exception)
            {
            }
        }

        protected virtual void OnStrokeColorChanged(string htmlColor)
        {
            try
            {
                var handler = StrokeColorChanged;
                if (handler != null)
                {
                    handler(htmlColor);
                }
            }
            catch (Exception)
            {
            }
        }

        protected virtual void OnStrokeSizeChanged(double? width, double? height)
        {
            try
            {
                var handler = StrokeSizeChanged;
                if (handler != null)
                {
                    handler(width, height);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 改变笔迹同步模块笔画颜色
        /// </summary>
        /// <param name="htmlColor"></param>
        /// <returns></returns>
        public bool SetColorState2Node(string htmlColor)
        {
            var obj = new StrokeControlInvokeStateManager
            {
                color = htmlColor,
                actionName = "设置画笔颜色"
            };
            return Notify(obj, "/presenter");
        }

        /// <summary>
        /// 改变笔迹同步模块笔画尺寸
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public bool SetStrokeSize2Node(double width, double height)
        {
            // Width and height are both set, which meets the rule in ExecuteCommand that needs
            // both.
            var obj = new StrokeControlInvokeStateManager()
            {
                width = width,
                height = height,
                actionName = "设置笔尖粗细"
            };
            return Notify(obj, "/presenter");
        }

        /// <summary>
        /// 改变笔迹同步模块笔画操作状态
        /// </summary>
        /// <param name="actionEnum"></param>
        /// <returns></returns>
        public bool SetStrokeActionState2Node(StrokeActionEnum actionEnum)
        {
            var obj = new StrokeControlInvokeStateManager()
            {
                strokeAction = actionEnum,
                actionName = "笔画操作"
            };
            return Notify(obj, "/presenter");
        }

    }
}
