namespace IRemoteControl
{
    /// <summary>
    /// lifeSpan is in milliseconds. The time arguments are all long, and their order differs
    /// between methods. SetRunningStateToNode takes startTime, lifeSpan, elapsedTime, pausedTime.
    /// SetPauseStateToNode takes startTime, pausedTime, elapsedTime, lifeSpan. SetVisibilityToNode
    /// puts elapsedTime before lifeSpan and startTime after mute. SetMuteToNode puts on and hidden
    /// between lifeSpan and startTime. A swapped argument still compiles, so check each call
    /// against its own signature. CloseToNode hides nothing unless hidden is passed as true. The
    /// Is*Command predicates classify raw command strings. They cover the paused, running and
    /// finished states, visible and mini visibility, and mute. There is no predicate for Reset or
    /// Hidden.
    /// </summary>
    public interface ICountdownClient
    {
        /// <summary>
        /// 计时器进入准备状态
        /// </summary>
        /// <param name="lifeSpan">单位:毫秒</param>
        /// <returns></returns>
        bool ReadyToNode(long lifeSpan, bool on);

        /// <summary>
        /// 设置计时器为开始状态
        /// </summary>
        /// <param name="startTime"></param>
        /// <returns></returns>
        /// <param name="lifeSpan">单位:毫秒</param>
        /// <returns></returns>
        /// <param name="elapsedTime"></param>
        /// <param name="pausedTime"></param>
        /// <param name="mute"></param>
        /// <param name="on"></param>
        bool SetRunningStateToNode(long startTime, long lifeSpan, long elapsedTime, long pausedTime, bool mute, bool on);

        /// <summary>
        /// 设置计时器为暂停状态
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="pausedTime">暂停时间</param>
        /// <param name="elapsedTime"></param>
        /// <param name="lifeSpan">时间段</param>
        /// <param name="on"></param>
        /// <param name="mute"></param>
        /// <returns></returns>
        bool SetPauseStateToNode(long startTime, long pausedTime, long elapsedTime, long lifeSpan, bool mute,
            bool on);

        /// <summary>
        /// 计时器执行完成
        /// </summary>
        /// <param name="lifeSpan"></param>
        /// <returns></returns>
        /// <param name="elapsedTime"></param>
        /// <param name="mute"></param>
        /// <param name="on"></param>
        bool SetFinishStateToNode(long lifeSpan, long elapsedTime, bool mute, bool on);

        /// <summary>
        /// 设置计时器的可见性
        /// </summary>
        /// <param name="visibility"></param>
        /// <param name="elapsedTime"></param>
        /// <returns></returns>
        /// <param name="lifeSpan"></param>
        /// <param name="mute"></param>
        /// <param name="startTime"></param>
        /// <param name="on"></param>
        /// <param name="pause">是否为暂停状态</param>
        bool SetVisibilityToNode(Visibility visibility, long elapsedTime, long lifeSpan, bool mute, long startTime,
            bool on, bool pause);
        /// <summary>
        /// 关闭计时器
        /// </summary>
        /// <returns></returns>
        bool CloseToNode(bool mute, bool on, bool hidden = false);

        /// <summary>
        /// 设置静音
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <param name="mute"></param>
        /// <param name="lifeSpan">时间段</param>
        /// <param name="on"></param>
        /// <param name="hidden">是否为隐藏</param>
        /// <param name="startTime"></param>
        /// <param name="pausedTime"></param>
        /// <returns></returns>
        bool SetMuteToNode(bool mute, long elapsedTime, long lifeSpan, bool on, bool hidden, long startTime,
            long pausedTime);

        /// <summary>
        /// 是否为暂停状态的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsPauseStateCommand(string command);

        /// <summary>
        /// 是否为完成状态的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsFinishedCommand(string command);

        /// <summary>
        /// 是否为计时状态的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsRunningStateCommand(string command);

        /// <summary>
        /// 是否为可见的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsVisibleCommand(string command);

        /// <summary>
        /// 是否为收缩的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsMiniCommand(string command);

        /// <summary>
        /// 是否为静音
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsMuteTrue(string command);
    }
}
