namespace AppPermission
{
    /// <summary>
    /// Implemented by AppAccess, which keeps the first non-null list that AppList returns.
    /// </summary>
    public interface IAppAccess
    {
        /// <summary>
        /// 获取应用列表
        /// </summary>
        IAppList AppList { get; set; }

        /// <summary>
        /// 检查用户是否有权限使用指定应用
        /// </summary>
        /// <param name="appId">应用id</param>
        bool CanAccess(string appId);
    }
}
