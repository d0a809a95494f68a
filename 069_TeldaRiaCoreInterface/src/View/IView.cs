namespace TeldaRia.Core.Interface.View
{
    /// <summary>
    /// 界面接口
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// 窗体隐藏
        /// </summary>
        void HideView();

        /// <summary>
        /// 窗口名称
        /// </summary>
        string ViewName { get; }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="paramters"></param>
        /// <returns></returns>
        bool CloseView(params object[] paramters);

        /// <summary>
        /// 窗口显示
        /// </summary>
        /// <param name="paramters"></param>
        void ShowView(params object[] paramters);
    }
}
