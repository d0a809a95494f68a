/*
 * Holds a single browser manager behind IAppBrowseManager. App.StartCef fills it and registers it
 * globally.
 */
using TeldaRia.Core.Interface;

namespace TeldaRia.Core.Platform
{
    public class AppBrowseManager : IAppBrowseManager
    {
        private IBrowserManager ibrowser;
        public IBrowserManager BrowserManager
        {
            get
            {
                return ibrowser;
            }
            set
            {
                ibrowser = value;
            }
        }
    }
}
