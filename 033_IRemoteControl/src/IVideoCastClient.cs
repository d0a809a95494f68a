namespace IRemoteControl
{
    /// <summary>
    /// 直播客户端
    /// </summary>
    public interface IVideoCastClient
    {
    }
}
