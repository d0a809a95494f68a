using System;

namespace TeldaRia.Core.Interface.Model.Basic
{
    /// <summary>
    /// Close/Open and Offline/Online are separate pairs; values follow declaration order from 0.
    /// </summary>
    public enum NetworkStatFlag 
    {
        Close,
        Open,
        Offline,
        Online,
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
