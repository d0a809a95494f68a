using System.IO;

namespace TeldaRia.Core.Common
{
    public static partial class GlobalVariant
    {
        /// <summary>
        /// 应用图标目录: the app centre's logos, created on first use.
        /// </summary>
        public static string AppLogoPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Root, "AppLogo")).FullName; }
        }
    }
}
