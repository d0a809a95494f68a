using System;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 浏览器内核
    /// </summary>
    public interface IBrowserKernel : IDisposable
    {
        /// <summary>
        /// 内核初始化
        /// </summary>
        /// <param name="args">参数</param>
        /// <returns></returns>
        int Init(string[] args);

        /// <summary>
        /// 启动浏览器
        /// </summary>
        void Start(string account);

        /// <summary>
        /// 工作目录
        /// </summary>
        string WorksetDir { get; }

        /// <summary>
        /// Sets cookies in the kernel; whether Start must run first is left to the implementer.
        /// </summary>
        void SetCookie();
    }
}
