using System;

namespace IRemoteControl
{
    /// <summary>
    /// 监听TCP端口的命令
    /// </summary>
    public interface IRemoteCommandHandler
    {
        /// <summary>
        /// 监听远程命令
        /// </summary>
        event Action<string> CommandReceived;

        /// <summary>
        /// 监听收到远程命令信息
        /// </summary>
        void ListenRemoteCommand();
    }
}
