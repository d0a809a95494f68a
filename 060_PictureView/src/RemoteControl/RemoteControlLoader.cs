/*
 * When constructed, uses MEF to fill the command handler, the invoker list and the stroke client
 * from the RemoteControl assembly. Listen then subscribes each invoker's EnqueueCommand to the
 * handler's CommandReceived event and starts listening.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using IRemoteControl;

namespace PictureView.RemoteControl
{
    public class RemoteControlLoader
    {
        [Import(typeof(IRemoteCommandHandler))]
        private IRemoteCommandHandler RemoteCommandHandler { get; set; }

        [ImportMany("mobileTeaching", typeof(BaseCommandInvoker))]
        private List<BaseCommandInvoker> BaseCommandInvoker { get; set; }

        [Import(typeof(IStrokeControlClient))]
        internal IStrokeControlClient StrokeControlClient { get; set; }

        public RemoteControlLoader()
        {
            var container = new CompositionContainer(new AssemblyCatalog(Assembly.Load("RemoteControl")));
            container.ComposeParts(this);
        }

        public void Listen()
        {
            // If no invokers were imported, nothing is subscribed and listening never starts.
            if (BaseCommandInvoker != null)
            {
                // Each received command string is queued on every imported invoker.
                BaseCommandInvoker.ForEach(m => RemoteCommandHandler.CommandReceived += new Action<string>(m.EnqueueCommand));
                RemoteCommandHandler.ListenRemoteCommand();
            }
        }
    }
}
