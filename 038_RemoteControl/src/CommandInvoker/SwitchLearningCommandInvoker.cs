/*
 * Accepts only command strings containing SwitchLearning, parses each into a
 * SwitchLearningStateManager, and raises Start or Stop only when its on flag differs from the
 * stored one.
 */
using System;
using Newtonsoft.Json.Linq;
using IRemoteControl;
using System.ComponentModel.Composition;
using System.Threading;
using RemoteControl.InvokeStateManager;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof(BaseCommandInvoker))]
    public class SwitchLearningCommandInvoker : BaseCommandInvoker
    {
        /// <summary>
        /// Static, so every instance of this invoker reads and writes one shared on flag.
        /// </summary>
        protected static Lazy<SwitchLearningStateManager> StateMgr = new Lazy<SwitchLearningStateManager>();

        public override void EnqueueCommand(string cmd)
        {
            if (cmd.Contains("SwitchLearning"))
                base.EnqueueCommand(cmd);
        }

        protected override bool ExecuteCommand(string cmd)
        {
            var cmdObject = Parse<SwitchLearningStateManager>(cmd);
            // A repeated command, such as on=true while already on, returns true without raising
            // an event.
            if (cmdObject.on == StateMgr.Value.on)
            {
                return true;
            }

            StateMgr.Value.on = cmdObject.on;
            OnStateChanged(cmdObject.on ? InvokeState.Start : InvokeState.Stop);
            Console.WriteLine($"线程:{Thread.CurrentThread.ManagedThreadId} 控制学习模块命令执行成功.");

            return true;
        }
    }
}
