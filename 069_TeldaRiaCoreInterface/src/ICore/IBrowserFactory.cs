namespace TeldaRia.Core.Interface.ICore
{
    /// <summary>
    /// 浏览器工厂
    /// </summary>
    public interface IBrowserFactory
    {
        /// <summary>
        /// 浏览器内核
        /// </summary>
        BrowserType BrowserType { get; set; }

        /// <summary>
        /// 创建浏览器
        /// </summary>
        /// <returns></returns>
        IBrowser CreateBrowser(string name);

        /// <summary>
        /// 创建geckofx浏览器
        /// </summary>
        /// <returns></returns>
        IBrowser CreateGeckofxBrowser(string name);

        /// <summary>
        /// geckofx浏览内核
        /// </summary>
        /// <returns></returns>
        IBrowserKernel CreateGeckofxKernel();

        /// <summary>
        /// 创建浏览器内核
        /// </summary>
        /// <returns></returns>
        IBrowserKernel CreateKernel();

        /// <summary>
        /// 创建浏览器
        /// </summary>
        /// <returns></returns>
        IBrowser CreateWebkitBrowserl(string name);

        /// <summary>
        /// 创建webkitkernel
        /// </summary>
        /// <returns></returns>
        IBrowserKernel CreateWebkitKernel();
    }
}
