using System;
using System.Collections;
using System.ComponentModel.Composition;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;

using Communication.Interface.Ipc;
using Communication.Interface.Ipc.Model;

namespace Communication.Impl
{
    /// <summary>
    /// IPC客户端
    /// </summary>
    [Export(typeof(IIpcClient))]
    [Serializable]
    public class IpcClient : IIpcClient
    {
        private IpcClientChannel _ipcClientChannel;
        private DataOperator _dataOperator;
        private string _appKey;
        private string _moduleKey;

        /// <summary>
        /// 一旦出现异常就触发此事件
        /// </summary>
        public event Action<Exception> Error;

        /// <summary>
        /// The appKey becomes the channel's name, and Close later uses that name to find the
        /// channel and unregister it.
        /// </summary>
        public void Connect(string appKey, string moduleKey, string portName)
        {
            IDictionary properties = new Hashtable();
            properties["name"] = _appKey = appKey;
            properties["typeFilterLevel"] = TypeFilterLevel.Full;
            properties["portName"] = portName;
            string url = "ipc://" + portName +"/" + (_moduleKey = moduleKey);
            _ipcClientChannel = new IpcClientChannel(properties, null);
            ChannelServices.RegisterChannel(_ipcClientChannel, false);
            // The call only builds a proxy and does not contact the server, so an unreachable
            // server first shows up as an exception in Send.
            _dataOperator = (DataOperator)Activator.GetObject(typeof(DataOperator), url);
        }

        public string Send(string message)
        {
            try
            {
                // Write is set before the event is raised, so the server reads this message when
                // the event reaches it.
                _dataOperator.Write = message;
                _dataOperator.SendClientWriteEvent();
                return "true";
            }
            catch (Exception ex)
            {
                // Any exception thrown by an Error subscriber is swallowed here, so Send still
                // returns "false" after a failure.
                try
                {
                    if (Error != null)
                    {
                        Error(new Exception("appKey:" + _appKey + " moduleKey:" + _moduleKey + " 无法连接.请确认对应的App服务端已开启.", ex));
                    }
                }
                catch (Exception)
                {

                }
            }
            return "false";
        }

        public void Close()
        {
            Console.WriteLine(string.Format("调用IpcClient.CLose方法时的对象:{0}" + "AppdomainID:{1} 线程ID:{2}",
                GetHashCode(),AppDomain.CurrentDomain.Id,Thread.CurrentThread.ManagedThreadId));

            // The channel is looked up by name, so calling Close again after it has been
            // unregistered does nothing.
            if (ChannelServices.GetChannel(_ipcClientChannel.ChannelName) != null)
            {
                ChannelServices.UnregisterChannel(ChannelServices.GetChannel(_ipcClientChannel.ChannelName));
            }
        }
    }
}
