/*
 * Supplies the fixed key under which the settings record is saved and read back.
 */
namespace SystemSettings.Framework
{
    public class SystemFileList
    {
        public static string SystemSettingsDb
        {
            get { return "SystemSettingsDb"; }
        }
    }
}
