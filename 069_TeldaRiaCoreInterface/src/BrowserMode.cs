namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 浏览器模式：
    /// 可以嵌入客户端，也可以单独窗口显示(如：供调试使用)
    /// </summary>
    public enum BrowserMode
    {
        /// <summary>
        /// 嵌入在客户端内
        /// </summary>
        embed,
        /// <summary>
        /// 独立弹出窗口
        /// </summary>
        pop
    }
}
