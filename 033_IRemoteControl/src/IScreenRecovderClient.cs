namespace IRemoteControl
{
    /// <summary>
    /// 屏幕还原客户端
    /// </summary>
    public interface IScreenRecovderClient
    {
    }
}
