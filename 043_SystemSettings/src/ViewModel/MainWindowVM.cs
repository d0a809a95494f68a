/*
 * Supplies the main window's settings. Each one is read on access from a config file whose path is
 * found under "appConfig" in the application's own config. A built-in default applies when the
 * file or entry is missing or fails to convert. Page paths are fixed relative URIs for the
 * window's frame.
 */
using System.Windows;

namespace SystemSettings.ViewModel
{
    public class MainWindowVM
    {
        public bool IsShowOnlineUpdate
        {
            // Boolean entries are converted from text such as "true" or "false" by the bool type
            // converter.
            get { return this.GetConfigNodeValue<bool>("isShowOnlineUpdate", true); }
        }

        public bool IsShowSystemSettings
        {
            get { return this.GetConfigNodeValue<bool>("isShowSystemSettings", true); }
        }

        public bool IsShowAbout
        {
            get { return this.GetConfigNodeValue<bool>("isShowAbout", true); }
        }

        public bool IsNavigateVisible
        {
            get
            {
                return this.GetConfigNodeValue<bool>("isNavigateVisible", true);
            }
        }

        public string WindowTitle
        {
            get { return this.GetConfigNodeValue<string>("windowTitle", "设置"); }
        }

        public string NavigateMenuSelectedColor
        {
            get { return this.GetConfigNodeValue<string>("navigateMenuSelectedColor", "#fa9c00"); }
        }

        public string NavigateMenuColor
        {
            get { return this.GetConfigNodeValue<string>("navigateMenuColor", "#333333"); }
        }

        public string PageAboutPath
        {
            get
            {
                // Relative to the application and used with UriKind.Relative for frame navigation.
                return @"Pages\About.xaml";
            }
        }


        public string PageSystemSettingsPath
        {
            get
            {
                return @"Pages\SystemSettings.xaml";
            }
        }

        public T GetConfigNodeValue<T>(string nodeKey, T defaultValue)
        {
            // The config path lookup is repeated on every property read.
            var configFilePath = Common.ConfigHelper.GetConfigFilePathFromAppConfig("appConfig");

            return Common.ConfigHelper.GetConfigNodeValue<T>(configFilePath, nodeKey, defaultValue);
        }

    }
}
