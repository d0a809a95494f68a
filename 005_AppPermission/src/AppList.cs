/*
 * Fetches the list of apps a user may access from the web service once, then returns the cached
 * parsed result on later calls. Each request builds a sign value by DES-encrypting the app key and
 * the current Unix time in milliseconds. The key, sign and user id go into the URL path, and the
 * local app versions go as URL-encoded JSON in the apps query value. Any exception returns null
 * and caches nothing, so a later call tries again.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using System.Web;

namespace AppPermission
{
    public class AppList : IAppList
    {
        private AppResult _appResult;
        private AppListInitParameter _parameter;
        private string _desKey = "CHANGEME";

        public AppList(AppListInitParameter parameter)
        {
            this._parameter = parameter;
        }

        public AppResult GetApps()
        {
            try
            {
                if (_appResult != null)
                {
                    return _appResult;
                }

                // Milliseconds since the Unix epoch; for example, 1.5 seconds past it gives 1500.
                long _ts = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                var signValue = Tools.DESEncrypt(String.Format("{0}|{1}", _parameter.appKey, _ts), _desKey);

                string requestPath = String.Format("service/appcenter/getAppList/{0}/{1}/{2}/{3}?appRangeId=2&apps=", _parameter.appKey, signValue, 1, _parameter.userId);
                string requestBodyValue = JsonConvert.SerializeObject(_parameter.appVerParameter);
                WebClient webClient = new WebClient();
                webClient.Encoding = Encoding.UTF8;
                // WebUtility, not HttpUtility: under Mono, System.Web's first use swaps in its own
                // configuration, and the program's appSettings read empty from then on.
                string requestUrl = _parameter.baseUrl?.ToString() + requestPath + WebUtility.UrlEncode(requestBodyValue);
                var jsonResult = webClient.DownloadString(requestUrl);
                _appResult = JsonConvert.DeserializeObject<AppResult>(jsonResult);
                return _appResult;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
