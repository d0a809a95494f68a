/*
 * Reads the About page's settings from a config file whose path is looked up under the "about" key
 * in the application's own config. Each call rereads the file.
 */
using SystemSettings.Common;
using System.Windows;

namespace SystemSettings.ViewModel
{
    public class AboutVM
    {
        public string AboutConfigPath
        {
            //关于界面配置路径
            get { return ConfigHelper.GetConfigFilePathFromAppConfig("about"); }
        }

        /// <summary>
        /// Maps configured text to an alignment number: "Left" is 0, "Center" is 1 and "Right" is
        /// 2. Anything else, including a missing entry, gives 0. Matching is case-sensitive, so
        /// "center" also gives 0.
        /// </summary>
        public int HorizontalAlignment
        {
            get
            {
                string horizontalAlignmentValue = this.GetConfigNodeValue("horizontalAlignment", "Left");
                switch (horizontalAlignmentValue)
                {
                    case "Left":
                        return 0;
                    case "Center":
                        return 1;
                    case "Right":
                        return 2;
                    default:
                        return 0;
                }
            }
        }

        public string GetConfigNodeValue(string nodeKey, string defaultValue)
        {
            return ConfigHelper.GetConfigNodeValue<string>(this.AboutConfigPath, nodeKey, defaultValue);
        }
    }
}
