namespace IRemoteControl
{
    /// <summary>
    /// The start, pause, stop, save and delete setters pair one-to-one with the Is*Command
    /// predicates. Start takes an array of audio sources, and save takes a target name. ParseObject
    /// has the same constraint as BaseCommandInvoker.Parse, so results always carry type, on and
    /// client.
    /// </summary>
    public interface IRecordScreenClient
    {
        /// <summary>
        /// 通知node开始录制
        /// </summary>
        /// <returns></returns>
        bool SetStartState2Node(string[] audioSrc);

        /// <summary>
        /// 通知node暂停录制
        /// </summary>
        /// <returns></returns>
        bool SetPauseState2Node();

        /// <summary>
        /// 通知node结束录制
        /// </summary>
        /// <returns></returns>
        bool SetStopState2Node();

        /// <summary>
        /// 保存录制
        /// </summary>
        /// <returns></returns>
        bool SetSaveState2Node(string targetName);

        /// <summary>
        /// 放弃录制
        /// </summary>
        /// <returns></returns>
        bool SetDeleteState2Node();

        /// <summary>
        /// 是否为开始录制的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsStartCommand(string command);

        /// <summary>
        /// 是否为暂停录制的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsPauseCommand(string command);

        /// <summary>
        /// 是否为结束录制的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsStopCommand(string command);

        /// <summary>
        /// 是否为保存录制的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsSaveCommand(string command);

        /// <summary>
        /// 是否为放弃录制的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsDeleteCommand(string command);

        /// <summary>
        /// 是否为保存并分享录制的命令
        /// </summary>
        bool IsSaveShareCommand(string command);

        /// <summary>
        /// 通知node分享窗口已打开/关闭
        /// </summary>
        bool SetShareState2Node(bool share);

        /// <summary>
        /// 将命令转换为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        T ParseObject<T>(string command) where T : BaseInvokeStateManager;
    }
}
