using System;

using TeldaRia.Core.Interface.ICore;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 浏览器管理器
    /// </summary>
    public interface IBrowserManager : IDisposable
    {
        /// <summary>
        /// 浏览器工厂
        /// </summary>
        IBrowserFactory BrowserFactory { get; }

        /// <summary>
        /// 设置浏览器类型
        /// </summary>
        /// <param name="type"></param>
        void SetBrowserType(BrowserType type);

        /// <summary>
        /// 启动浏览器内核
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        int KernelInit(string[] args);

        /// <summary>
        /// 浏览器初始化
        /// </summary>
        void BrowserInit();

        /// <summary>
        /// 启动浏览器内核
        /// </summary>
        void KernelStart(string account);

        /// <summary>
        /// Passes cookie setup on to the kernel.
        /// </summary>
        void SetCookie();

        /// <summary>
        /// 获取浏览器
        /// </summary>
        /// <returns></returns>
        IBrowser GetBrowser(BrowserMode mode);
    }
}
