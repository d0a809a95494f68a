/*
 * Server contract: listen on three keys, raise DataReceived with incoming strings, and close.
 */
using Communication.Interface.Ipc.Model;
using System;

namespace Communication.Interface.Ipc {
    public interface IIpcServer {
        event Action<string> DataReceived;
        void Listen(string appKey, string moduleKey, string portName);
        void Close();
    }
}
