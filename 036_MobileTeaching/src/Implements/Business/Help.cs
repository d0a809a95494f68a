using System.Configuration;
using MobileTeaching.Interfaces.Business;

namespace MobileTeaching.Implements.Business
{
    /// <summary>
    /// The phone app's download address, from the setting AppDownloadUrl.
    /// </summary>
    public class Help : IHelp
    {
        public string GetAppDownloadUrl()
        {
            return ConfigurationManager.AppSettings.Get("AppDownloadUrl");
        }
    }
}
