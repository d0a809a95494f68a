/*
 * Queues only commands containing "TeamScores"; executing one writes the current thread id to the
 * console and reports success without parsing the command.
 */
using System;
using RemoteControl.InvokeStateManager;
using System.ComponentModel.Composition;
using IRemoteControl;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof (BaseCommandInvoker))]
    public class TeamScoresCommandInvoker : BaseCommandInvoker
    {
        public override void EnqueueCommand(string cmd)
        {
            if (!cmd.Contains("TeamScores")) return;
            base.EnqueueCommand(cmd);
        }

        protected override bool ExecuteCommand(string cmd)
        {
            Console.WriteLine(string.Format("线程:{0} 积分榜模块命令执行成功.", System.Threading.Thread.CurrentThread.ManagedThreadId));
            return true;
        }
    }
}
