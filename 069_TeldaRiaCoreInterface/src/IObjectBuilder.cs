using System;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 对象构建器
    /// </summary>
    public interface IObjectBuilder
    {
        /// <summary>
        /// 添加构建方法
        /// </summary>
        /// <typeparam name="TServiceType">服务类型</typeparam>
        /// <param name="value">构建方法</param>
        /// <param name="key">标识</param>
        void AddBuilder<TServiceType>(Func<object> value, string key = null);

        /// <summary>
        /// 添加构建方法
        /// </summary>
        /// <param name="value">构建方法</param>
        /// <param name="serviceType">服务类型</param>
        /// <param name="key">标识</param>
        void AddBuilder(Func<object> value, Type serviceType = null, string key = null);

        /// <summary>
        /// 移除构建方法
        /// </summary>
        /// <typeparam name="TServiceType">服务类型</typeparam>
        /// <param name="key">标识</param>
        void RemoveBuidler<TServiceType>(string key = null);

        /// <summary>
        /// 移除构建方法
        /// </summary>
        /// <param name="serviceType">服务类型</param>
        /// <param name="key">标识</param>
        void RemoveBuidler(Type serviceType = null, string key = null);

        /// <summary>
        /// 清空构建方法
        /// </summary>
        void ClearBuidler();
    }
}
