/*
 * Publishes one DataOperator object over a .NET Remoting IPC server channel and turns client
 * writes into DataReceived events. Listen registers the channel on portName and marshals the
 * object under the URI moduleKey. Listen also subscribes to the object's client-write event, and
 * the handler passes on the object's Read value. Close undoes both steps and needs Listen to have
 * run first.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using System.Runtime.Remoting.Channels.Ipc;

using Communication.Interface.Ipc;
using Communication.Interface.Ipc.Model;
using System.Security.AccessControl;

namespace Communication.Impl
{
    /// <summary>
    /// IPC服务端
    /// </summary>
    [Export(typeof(IIpcServer))]
    public class IpcServer : IIpcServer
    {
        private IpcServerChannel _ipcServerChannel;
        private DataOperator _dataOperator;
        private ObjRef _objRef;


        /// <summary>
        /// 通讯消息已接受时触发该事件
        /// </summary>
        public event Action<string> DataReceived;

        #region IIpcServer 成员

        public void Listen(string appKey, string moduleKey, string portName)
        {
            BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
            // Deserialization is limited to Low type filtering, both on the sink provider and in
            // the channel properties.
            serverSinkProvider.TypeFilterLevel = TypeFilterLevel.Low;
            IDictionary props = new Hashtable();
            props["name"] = appKey;
            props["portName"] = portName;
            props["typeFilterLevel"] = TypeFilterLevel.Low;
            _ipcServerChannel = new IpcServerChannel(props, serverSinkProvider);
            ChannelServices.RegisterChannel(_ipcServerChannel, false);

            _dataOperator = new DataOperator();
            _objRef = RemotingServices.Marshal(_dataOperator, moduleKey);
            _dataOperator.OnClientWriteEvent += new DataOperator.WriteOptionFinishedHandler(_dataOperator_OnClientWriteEvent);

        }

        /// <summary>
        /// This handler reads the message from the shared DataOperator instead of receiving it as
        /// an argument. Exceptions from DataReceived subscribers are swallowed.
        /// </summary>
        void _dataOperator_OnClientWriteEvent()
        {
            try
            {
                if (DataReceived != null)
                {
                    DataReceived(_dataOperator.Read);
                }
            }
            catch (Exception)
            {               
            }
        }



        public void Close()
        {
           // The object is disconnected before the channel is unregistered, so remote calls stop
           // reaching it.
           RemotingServices.Disconnect(_dataOperator);
           ChannelServices.UnregisterChannel(_ipcServerChannel);
        }

        #endregion
    }
}
