/*
 * Turns screen-restore commands from the remote-control server into state changes. EnqueueCommand
 * queues only text containing the quoted ScreenRecovder key. ExecuteCommand raises OnStateChanged
 * with Unset when the parsed on flag is false and Set otherwise.
 */
using IRemoteControl;
using RemoteControl.InvokeStateManager;
using System;
using System.ComponentModel.Composition;

namespace RemoteControl.CommandInvoker
{
    /// <summary>
    /// 屏幕还原命令调用者，负责【屏幕还原】模块接收来自遥控服务器命令的执行，以及从IScreenRecovderClient接收(发送)命令.
    /// </summary>
    [Export(typeof(IScreenRecovderClient))]
    [Export(typeof(BaseCommandInvoker))]
    public class ScreenRecovderCommandInvoker : BaseCommandInvoker, IScreenRecovderClient
    {
        private static ScreenRecovderCommandInvoker _instance;
        /// <summary>
        /// 单例实例.
        /// </summary>
        public static ScreenRecovderCommandInvoker Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }

        #region[命令调用者核心逻辑]

        /// <summary>
        /// 提交待执行命令.
        /// </summary>
        /// <param name="cmd">命令</param>
        public override void EnqueueCommand(string cmd)
        {
            //非屏幕还原命令，不加入队列.
            if (!cmd.Contains("\"ScreenRecovder\""))
            {
                return;
            }
            if (Instance == null)
            {
                // Only the first invoker to see a screen-restore command becomes Instance; later
                // ones still queue their commands.
                Instance = this;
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
            Log.Info("ScreenRecovderCommandInvoker截获命令:"+cmd);
            //具体调用逻辑...
            var state = this.Parse<ScreenRecovderInvokeStateManager>(cmd);
            // The command's result is whatever OnStateChanged returns for Unset here or Set below.
            if (!state.on)//屏幕还原关闭.
            {
                //OnStateChanged方法会让客户端的OnStateChangedHandler事件得以执行.
                return this.OnStateChanged(InvokeState.Unset,null);
            }
            return this.OnStateChanged(InvokeState.Set,null);
        }
        #endregion
    }
}
