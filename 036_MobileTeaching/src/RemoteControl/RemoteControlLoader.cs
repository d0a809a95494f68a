/*
 * Loads remote-control parts from the RemoteControl assembly with MEF during construction: one
 * command handler that receives remote messages, and a list of module invokers exported under the
 * "mobileTeaching" contract. Listen subscribes each invoker's EnqueueCommand to the handler's
 * CommandReceived event before it starts listening, so every received command reaches all
 * invokers. If no invokers were imported, Listen returns without listening.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using IRemoteControl;

namespace MobileTeaching.RemoteControl
{
    public class RemoteControlLoader
    {
        /// <summary>
        /// 远程命令委托者,用于订阅远程消息事件
        /// </summary>
        [Import(typeof(IRemoteCommandHandler))]
        private IRemoteCommandHandler RemoteCommandHandler { get; set; }

        /// <summary>
        /// 各个模块的远程命令委托者,每一个委托者对象负责处理具体的一个模块的遥控操作.
        /// </summary>
        [ImportMany("mobileTeaching", typeof(BaseCommandInvoker))]
        private List<BaseCommandInvoker> BaseCommandInvoker { get; set; }

        public RemoteControlLoader()
       
        {
            var assemblyCatalog = new AssemblyCatalog(Assembly.Load("RemoteControl"));
            var compositionContainer = new CompositionContainer(assemblyCatalog);
            compositionContainer.ComposeParts(this);
        }


        /// <summary>
        /// 监听远程遥控命令消息.
        /// </summary>
        public void Listen()
        {
            if (BaseCommandInvoker == null)
            {
                return;
            }
            BaseCommandInvoker.ForEach(m =>
            RemoteCommandHandler.CommandReceived += m.EnqueueCommand);
            RemoteCommandHandler.ListenRemoteCommand();
        }

        /// <summary>
        /// 获得具体的模块的远程命令对象.
        /// </summary>
        /// <param name="moduleName">如果不是特指某个模块，指定模块名称为Empty</param>
        /// <returns></returns>
        public BaseCommandInvoker GetCommandInvoker(string moduleName)
        {
            // Matches on a substring of each invoker's ToString(), so "ProductionDisplay" picks
            // the first invoker whose text contains it. An empty name matches the first invoker,
            // and null is returned when nothing matches or the list is null.
            return BaseCommandInvoker?.FirstOrDefault((bci) =>
            bci.ToString().Contains(moduleName)); ;
        }
    }
}
