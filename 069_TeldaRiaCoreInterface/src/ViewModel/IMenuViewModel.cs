namespace TeldaRia.Core.Interface.ViewModel
{
    /// <summary>
    /// 菜单ViewModel接口定义
    /// </summary>
    public interface IMenuViewModel
    {
        /// <summary>
        /// 菜单click事件
        /// </summary>
        /// <param name="state">click后菜单状态State</param>
        /// <param name="parameters">传入参数</param>
        void MenuClick(MenuState state, params object[] parameters);
    }
}
