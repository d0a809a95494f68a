using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 屏幕广播: a switch that is also a menu entry.
    /// </summary>
    public interface IScreenVideo : ISwitch, IMenuViewModel
    {
    }
}
