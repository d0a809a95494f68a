namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 屏幕监看: the student screen thumbnails on or off.
    /// </summary>
    public interface IMonitorScreen : ISwitch
    {
    }
}
