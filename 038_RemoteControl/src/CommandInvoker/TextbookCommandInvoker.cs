/*
 * Handles Textbook commands and also serves as the exported ITextbookClient. EnqueueCommand queues
 * strings containing the quoted word Textbook and records the first receiving instance in the
 * static Instance. ExecuteCommand maps the parsed on flag straight to Stop or Start. ShowToNode
 * and CloseToNode send an on or off payload to /classroomControl through Notify and, on success,
 * swap in a fresh shared StateMgr.
 */
using System;
using Newtonsoft.Json.Linq;
using IRemoteControl;
using System.ComponentModel.Composition;
using RemoteControl.InvokeStateManager;

namespace RemoteControl.CommandInvoker
{
    [Export(typeof(ITextbookClient))]
    [Export(typeof(BaseCommandInvoker))]
    public class TextbookCommandInvoker : BaseCommandInvoker, ITextbookClient
    {
        private static TextbookCommandInvoker _instance;
        protected static Lazy<TextbookInvokeStateManager> StateMgr = new Lazy<TextbookInvokeStateManager>();

        public static TextbookCommandInvoker Instance
        {
            get { return _instance; }
            set
            {
                lock (StateMgr)
                {
                    _instance = value;
                }
            }
        }

        public override void EnqueueCommand(string cmd)
        {
            // The quotes make this match the JSON string value Textbook itself, not longer words
            // that only contain it.
            if (!cmd.Contains("\"Textbook\"")) return;

            // The first invoker to receive a Textbook command becomes the static Instance; later
            // ones leave it unchanged.
            if (Instance == null)
            {
                Instance = this;
            }
            base.EnqueueCommand(cmd);
        }

        protected override bool ExecuteCommand(string cmd)
        {
            Log.Info("TextbookCommandInvoker截获命令:" + cmd);

            var cmdObject = Parse<TextbookInvokeStateManager>(cmd);
            // No stored flag is compared or updated here, so a repeated command raises its event
            // again and that result is returned.
            if (!cmdObject.on)
            {
                return OnStateChanged(InvokeState.Stop);
            }
            else
            {
                return OnStateChanged(InvokeState.Start);
            }
        }

        /// <summary>
        /// 是否是关闭命令
        /// </summary>
        protected virtual bool IsCloseCommand(TextbookInvokeStateManager cmdObject) => !cmdObject.on;

        private bool CloseToMenuTool()
        {
            try
            {
                // Nothing to close while the stored flag is off, which counts as success.
                if (!StateMgr.Value.on)
                {
                    return true;
                }

                bool r = OnStateChanged(InvokeState.Stop);

                Logger.Log.Info($"【备课本】.已通知教师端关闭窗口.通知结果:{r}");
                Console.WriteLine($"【备课本】.已通知教师端关闭窗口.通知结果:{r}");
                return r;
            }
            catch (Exception e)
            {
                Logger.Log.Error("【备课本】.通知教师端关闭窗口时异常.", e);
                return false;
            }
        }

        public bool CloseToNode(TeamInfo[] teams)
        {
            if (Notify(new TextbookInvokeStateManager { on = false }, "/classroomControl"))
            {
                StateMgr = new Lazy<TextbookInvokeStateManager>();
                return true;
            }
            return false;
        }

        public bool ShowToNode()
        {
            if (Notify(new TextbookInvokeStateManager { on = true }, "/classroomControl"))
            {
                StateMgr = new Lazy<TextbookInvokeStateManager>();
                return true;
            }
            return false;
        }
    }
}
