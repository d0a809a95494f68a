/*
 * Client contract: connect using three keys, send a string and get a string back, close, and
 * report errors.
 */
using Communication.Interface.Ipc.Model;
using System;

namespace Communication.Interface.Ipc {
    public interface IIpcClient {
        event Action<Exception> Error;
        void Connect(string appKey, string moduleKey, string portName);
        string Send(string message);
        void Close();
    }
}
