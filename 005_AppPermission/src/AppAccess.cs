/*
 * Checks whether an app id is in the list fetched through AppList; the list is fetched once, then
 * kept after the first non-null result.
 */
using System.Collections.Generic;

namespace AppPermission
{
    public class AppAccess : IAppAccess
    {
        private List<AppModel> apps;
        public IAppList AppList { get; set; }

        public bool CanAccess(string appId)
        {
            if (apps == null)
            {
                var result = AppList?.GetApps();
                // A null result or null data leaves apps null and returns false, so the next call
                // asks AppList again.
                if (result == null || (apps = result.data) == null)
                {
                    return false;
                }
            }

            foreach (var app in apps)
            {
                if (app.AppId.Equals(appId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
