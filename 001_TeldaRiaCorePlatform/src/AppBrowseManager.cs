/*
 * Holds the browser manager that App.StartCef creates, exposed through a plain get/set property.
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
