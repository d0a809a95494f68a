namespace TeldaRia.Core.Common.AppConfig
{
    /// <summary>
    /// The application settings the REST client reads.
    /// </summary>
    public class AppSettingManager
    {
        private static readonly AppSettingManager _instance = new AppSettingManager();

        public static AppSettingManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 平台服务地址
        /// </summary>
        public string Host
        {
            get { return ConfigAppSettingsHelper.GetInstance().GetStringValue("host", ""); }
        }
    }
}
