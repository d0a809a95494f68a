/*
 * Names of the user-centre services for signing in and signing out.
 */
namespace TeldaRia.Core.Authenticate
{
    /// <summary>
    /// 用户中心的服务号
    /// </summary>
    public static class YoukeCenterApi
    {
        public const string auth_login = "auth_login";

        public const string LoginOut = "auth_logout";
    }
}
