using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 锁屏: a switch that is also a menu entry.
    /// </summary>
    public interface ILockScreen : ISwitch, IMenuViewModel
    {
    }
}
