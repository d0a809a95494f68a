/*
 * Turns lock-screen commands into Ready or Close state changes, raising one only when the on flag
 * differs from the last value seen.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using IRemoteControl;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof(BaseCommandInvoker))]
    public class LockScreenCommandInvoker : BaseCommandInvoker
    {
        /// <summary>
        /// Static, so all objects of this class share one remembered state.
        /// </summary>
        protected static Lazy<InvokeStateManager.LockScreenStateManager> StateMgr = new Lazy<InvokeStateManager.LockScreenStateManager>();

        public override void EnqueueCommand(string cmd)
        {
            if (!cmd.Contains("LockScreen")) return;
            base.EnqueueCommand(cmd);
        }

        protected override bool ExecuteCommand(string cmd)
        {
            var cmdObject = Parse<InvokeStateManager.LockScreenStateManager>(cmd);

            // A repeat with the same on value changes nothing and still counts as done, so two
            // lock commands in a row raise Ready once.
            if (cmdObject.on == StateMgr.Value.on)
                return true;
            StateMgr.Value.on = cmdObject.on;
            OnStateChanged(cmdObject.on ? InvokeState.Ready : InvokeState.Close, null);

            System.Console.WriteLine(string.Format("线程:{0} 锁屏模块命令执行成功.", System.Threading.Thread.CurrentThread.ManagedThreadId));

            return true;
        }
    }
}
