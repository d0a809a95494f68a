/*
 * Uses MEF to load remote-control parts from the RemoteControl assembly. Each imported command
 * invoker subscribes to the single command handler's CommandReceived event, and then the handler
 * starts listening. Composition runs in the constructor, so the imports are filled before Listen
 * or GetCommandInvoker is used.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IRemoteControl;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace TeldaRia.View.Main.RemoteControl
{
    public class RemoteControlLoader
    {
        [System.ComponentModel.Composition.Import(typeof(IRemoteCommandHandler))]
        private IRemoteCommandHandler RemoteCommandHandler { get; set; }

        [ImportMany(typeof(IRemoteControl.BaseCommandInvoker))]
        private List<BaseCommandInvoker> BaseCommandInvoker { get; set; }

        public RemoteControlLoader()
        {
            var catalog = new AssemblyCatalog(Assembly.Load("RemoteControl"));
            CompositionContainer container = new CompositionContainer(catalog); // 引用命名空间：using System.ComponentModel.Composition.Hosting;
            container.ComposeParts(this);
        }

        public void Listen()
        {
            if (null != BaseCommandInvoker)
            {
                BaseCommandInvoker.ForEach(m =>
                {
                    RemoteCommandHandler.CommandReceived += m.EnqueueCommand;
                });
                // Listening starts only after every invoker is attached to the event.
                RemoteCommandHandler.ListenRemoteCommand();
            } 
        }

        public BaseCommandInvoker GetCommandInvoker(string moduleName)
        {
            // Returns the first invoker whose ToString text contains the name, or null when
            // nothing matches or nothing was imported; a short name can match several invokers.
            return BaseCommandInvoker?.FirstOrDefault(bci => bci.ToString().Contains(moduleName));
        }
    }
}
