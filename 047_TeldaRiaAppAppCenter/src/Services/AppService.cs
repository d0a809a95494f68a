using AppPermission;
using TeldaRia.Core.Common;

namespace TeldaRia.App.AppCenter.Services
{
    /// <summary>
    /// The app centre's list for the signed-in user, told the local versions: AppPermission's
    /// AppList against the "services" host, as the permission part asks it.
    /// </summary>
    public class AppService
    {
        public AppResult GetDataResult(AppVersion[] versions)
        {
            var config = ConfigAppSettingsHelper.GetInstance();
            return new AppList(new AppListInitParameter
            {
                baseUrl = new System.Uri(config.GetStringValue("services", "http://v3.appcenter.example/app_center/")),
                appKey = config.GetStringValue("branchType", "T_GiveLessons"),
                userId = GlobalVariant.GetUser().id,
                appVerParameter = versions
            }).GetApps();
        }
    }
}
