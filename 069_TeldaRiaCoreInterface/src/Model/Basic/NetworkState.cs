using System;

namespace TeldaRia.Core.Interface.Model.Basic
{
    /// <summary>
    /// Close/Open and Offline/Online are separate pairs; values follow declaration order from 0.
    /// unknow (not yet known) and Pinging (adapter up, server not yet reached) are 066's monitor states.
    /// </summary>
    public enum NetworkStatFlag 
    {
        Close,
        Open,
        Offline,
        Online,
        unknow,
        Pinging,
    }

    public class NetworkStatEventArgs : EventArgs
    {
        public NetworkStatEventArgs(NetworkStatFlag flag)
        {
            NetworkStat = flag;
        }
        public NetworkStatFlag NetworkStat
        {
            get;
            private set;
        }
    }
}
