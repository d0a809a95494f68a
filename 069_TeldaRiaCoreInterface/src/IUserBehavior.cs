using System;
using System.Collections.Generic;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 用户行为记录服务(已经过时,请使用)
    /// </summary>
    [Obsolete("接口IUserBehavior已过时,请使用BasicBehaviorRecord.Interface.IBasicBehavior")]
    public interface IUserBehavior
    {
        #region 用户行为记录服务
        /// <summary>
        /// 添加用户行为
        /// </summary>
        /// <param name="actionKey">用户行为类型和分组</param>
        /// <param name="actionID">用户行为ID-参看行为ID定义</param>
        /// <param name="actionData">用户行为内容</param>
        void AddUserBehavior(string actionKey, string actionID, Dictionary<string, string> actionData);
        /// <summary>
        /// 添加用户行为
        /// </summary>
        /// <param name="actionID">用户行为ID,用户行为页面可以使用枚举类型定义所有行为ID</param>
        /// <param name="actionData">用户行为内容</param>
        void AddUserBehavior<T>(string actionID, Dictionary<string, string> actionData);
        /// <summary>
        /// 保存用户行为到文件
        /// </summary>
        void SaveFile();
        /// <summary>
        /// 上传用户行为到服务器
        /// </summary>
        void UpdateFile();
        #endregion
    }
}
