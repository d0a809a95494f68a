using System;
using System.Threading.Tasks;

namespace TeldaRia.Core.Interface.View
{
    /// <summary>
    /// 可视型操作接口
    /// 支持跨线程调用
    /// </summary>
    public interface IVisiable
    {
        /// <summary>
        /// 设置可见性
        /// </summary>
        /// <param name="caller">调用者名字标识</param>
        /// <param name="visiable">真/假</param>
        bool SetVisiable(string caller, bool visiable);

        /// <summary>
        /// 设置可见性
        /// </summary>
        /// <param name="caller">调用者名字标识</param>
        /// <param name="visiable">真/假</param>
        /// <param name="dispatherHandle">一个线程调度器，用于获取当前调度器</param>
        Task SetVisiable(string caller, bool visiable, Action dispatherHandle);
    }
}
