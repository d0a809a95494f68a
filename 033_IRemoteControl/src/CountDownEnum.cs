namespace IRemoteControl
{
    /// <summary>
    /// No explicit values, so Pause=0, Running=1, Reset=2 and Visible=0, Mini=1, Hidden=2.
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
        Visible,//恢复展台窗口(最大化的方式)

        Mini,//收缩成小的方式

        Hidden//隐藏
    }
}
