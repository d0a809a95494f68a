using System;
using System.ComponentModel.Composition;

namespace TeldaRia.Core.Interface
{
    /// <summary>
	/// 认证接口：用来验证用户合法性
	/// </summary>
	/// <typeparam name="T">用户模型类型</typeparam>
    [InheritedExport]
    public interface IAuthenticate<T> where T : class
    {
        /// <summary>
        /// 在认证
        /// </summary>
       event Action<Exception> Authenticated;

        /// <summary>
        /// 认证中
        /// </summary>
       event Action<Exception> Authenticating;

        /// <summary>
        /// 是否已成功认证
        /// </summary>
        bool IsAuthenticated { get; }

        /// <summary>
        /// 用户模型数据
        /// </summary>
        T Value { get; }

        /// <summary>
        /// 认证
        /// </summary>
        /// <param name="account">账户</param>
        /// <param name="password">密码</param>
        /// <param name="parameters">其他扩展参数</param>
        /// <returns>成功/失败</returns>
        bool Authenticate(string account, string password, params object[] parameters);
    }
}
