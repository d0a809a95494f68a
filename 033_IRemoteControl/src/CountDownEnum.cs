namespace IRemoteControl
{
    /// <summary>
    /// No explicit values, so Pause=0, Running=1, Reset=2 and DefaultView=0, MiniView=1, None=2.
    /// Reordering changes them.
    /// </summary>
    public enum CountDownState
    {

        Pause,//暂停

        Running,//计时

        Reset//重置
    }

    /// <summary>
    /// 展台的可见性枚举
    /// </summary>
    public enum Visibility
    {
        DefaultView,//恢复展台窗口(最大化的方式)

        MiniView,//收缩成小的方式

        None//隐藏
    }
}
