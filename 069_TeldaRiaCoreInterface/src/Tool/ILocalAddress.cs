using System.Collections.Generic;
namespace TeldaRia.Core.Interface.Tool
{
    /// <summary>
    /// 本地地址获取
    /// </summary>
    public interface ILocalAddress
    {
        /// <summary>
        /// 获取本地有效ip列表
        /// </summary>
        IList<string> GetValidIpAddress();
    }
}
