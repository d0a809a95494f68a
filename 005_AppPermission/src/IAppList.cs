/*
 * Contract for getting the apps a user may access; AppAccess queries it.
 */
namespace AppPermission
{
    public interface IAppList
    {
        /// <summary>
        /// 获取用户可以访问的应用
        /// </summary>
        AppResult GetApps();
    }
}
