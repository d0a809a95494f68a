/*
 * Passes student join and leave notifications to DataReceived subscribers. EnqueueCommand queues
 * every command without filtering. ExecuteCommand raises the event only for matching text and
 * reports success for all commands.
 */
using IRemoteControl;
using RemoteControl.InvokeStateManager;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.ConstrainedExecution;

namespace RemoteControl.CommandInvoker
{
    /// <summary>
    /// 右侧学生状态更新命令
    /// </summary>
    [Export(typeof(IStudentUpdate))]
    [Export(typeof(BaseCommandInvoker))]
    public class StudentUpdateComandInvoker : BaseCommandInvoker, IStudentUpdate
    {
       

        /// <summary>
        /// Subscribers receive the raw command text unchanged.
        /// </summary>
        public event Action<string> DataReceived;
       

       

        /// <summary>
        /// 提交待执行命令.
        /// </summary>
        /// <param name="cmd">命令</param>
        public override void EnqueueCommand(string cmd)
        {
            base.EnqueueCommand(cmd);
        }

        /// <summary>
        /// 执行命令.
        /// 执行成功返回true;否则返回false.
        /// </summary>
        /// <param name="cmd">待执行的命令.</param>
        protected override bool ExecuteCommand(string cmd)
        {
            // A plain substring test, so text containing Join or Leave anywhere is forwarded.
            // Other commands are ignored but still count as executed.
            if (cmd.Contains("Join") || cmd.Contains("Leave"))
                this.DataReceived?.Invoke(cmd);
            return true;
        }
    }
}
