/*
 * Handles VideoCast commands and serves as the exported IVideoCastClient: only strings containing
 * VideoCast are queued, and execution raises Start or Stop only when the parsed on flag differs
 * from the one in a static, shared VideoCastInvokeStateManager.
 */
using System;
using Newtonsoft.Json.Linq;
using IRemoteControl;
using System.ComponentModel.Composition;
using System.Threading;
using RemoteControl.InvokeStateManager;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof(IVideoCastClient))]
    [Export(typeof(BaseCommandInvoker))]
    public class VideoCastCommandInvoker : BaseCommandInvoker, IVideoCastClient
    {
        protected static Lazy<VideoCastInvokeStateManager> StateMgr =
            new Lazy<VideoCastInvokeStateManager>();

        public override void EnqueueCommand(string cmd)
        {
            if (cmd.Contains("VideoCast"))
                base.EnqueueCommand(cmd);
        }

        protected override bool ExecuteCommand(string cmd)
        {
            var cmdObject = Parse<VideoCastInvokeStateManager>(cmd);
            // The stored flag starts false, so a first off command changes nothing and still
            // returns true.
            if (cmdObject.on == StateMgr.Value.on)
            {
                return true;
            }

            StateMgr.Value.on = cmdObject.on;
            OnStateChanged(cmdObject.on ? InvokeState.Start : InvokeState.Stop);
            Console.WriteLine($"线程:{Thread.CurrentThread.ManagedThreadId} 直播模块命令执行成功.");

            return true;
        }
    }
}
