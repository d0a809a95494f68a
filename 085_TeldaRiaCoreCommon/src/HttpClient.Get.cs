using System;
using System.Net;
using System.Text;

namespace TeldaRia.Core.Common
{
    public partial class HttpClient
    {
        /// <summary>
        /// GETs baseUrl (the node service when null) + "/" + source as UTF-8 text; null on failure.
        /// </summary>
        public static string Get(string source, string baseUrl = null)
        {
            string url = (baseUrl ?? HttpClient.baseUrl).TrimEnd('/', '\\') + "/" + source.TrimStart('/');
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    return client.DownloadString(url);
                }
            }
            catch (Exception ex)
            {
                Logger.Log?.Error("Get数据时异常:【url:" + url + "】.", ex);
                return null;
            }
        }
    }
}
