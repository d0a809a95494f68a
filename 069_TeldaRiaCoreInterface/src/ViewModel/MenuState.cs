namespace TeldaRia.Core.Interface.ViewModel
{
    /// <summary>
    /// 菜单状态
    /// </summary>
    public enum MenuState
    {
        /// <summary>
        /// 开启
        /// </summary>
        On = 1,
        /// <summary>
        /// 关闭
        /// </summary>
        Off = 2
    }
}
