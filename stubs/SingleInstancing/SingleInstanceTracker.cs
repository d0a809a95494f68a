// Stand-in for the SingleInstancing library (SingleInstanceTracker, ISingleInstanceEnforcer,
// MessageEventArgs) with the members 065 calls. The first process to own the mutex named after the
// tracker serves its enforcer on the IPC port of that name; a later process tells it that a new
// instance was created and sends it its message. (Under Mono a named mutex is not shared between
// processes, so there every launch counts as the first.)
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;

namespace SingleInstancing
{
    public interface ISingleInstanceEnforcer
    {
        void OnMessageReceived(MessageEventArgs e);
        void OnNewInstanceCreated(EventArgs e);
    }

    [Serializable]
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(object message) { Message = message; }
        public object Message { get; private set; }
    }

    public delegate ISingleInstanceEnforcer SingleInstanceEnforcerRetriever();

    public class SingleInstanceProxy : MarshalByRefObject
    {
        internal ISingleInstanceEnforcer Enforcer;
        public override object InitializeLifetimeService() { return null; }
        public void NewInstance() { Enforcer.OnNewInstanceCreated(EventArgs.Empty); }
        public void Send(object message) { Enforcer.OnMessageReceived(new MessageEventArgs(message)); }
    }

    public class SingleInstanceTracker : IDisposable
    {
        private readonly Mutex _mutex;
        private readonly IChannel _channel;
        private readonly SingleInstanceProxy _proxy;

        public SingleInstanceTracker(string name, SingleInstanceEnforcerRetriever enforcerRetriever)
        {
            bool created;
            _mutex = new Mutex(true, name, out created);
            IsFirstInstance = created;
            if (IsFirstInstance)
            {
                Enforcer = enforcerRetriever();
                _proxy = new SingleInstanceProxy { Enforcer = Enforcer };
                try
                {
                    _channel = new IpcServerChannel(new Hashtable { { "name", name }, { "portName", name } }, null);
                    ChannelServices.RegisterChannel(_channel, false);
                    RemotingServices.Marshal(_proxy, "SingleInstanceProxy");
                }
                catch (Exception) { }
            }
            else
            {
                _channel = new IpcClientChannel();
                ChannelServices.RegisterChannel(_channel, false);
                _proxy = (SingleInstanceProxy)Activator.GetObject(typeof(SingleInstanceProxy), "ipc://" + name + "/SingleInstanceProxy");
                _proxy.NewInstance();
            }
        }

        public bool IsFirstInstance { get; private set; }

        public ISingleInstanceEnforcer Enforcer { get; private set; }

        public void SendMessageToFirstInstance(object message)
        {
            _proxy.Send(message);
        }

        public void Dispose()
        {
            if (_channel != null) ChannelServices.UnregisterChannel(_channel);
            if (IsFirstInstance) _mutex.ReleaseMutex();
            _mutex.Dispose();
        }
    }
}
