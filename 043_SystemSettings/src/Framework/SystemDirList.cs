/*
 * Supplies the fixed table name under which the settings model is stored in the JSON store.
 */
namespace SystemSettings.Framework
{
    public class SystemDirList
    {
        public static string SystemSettingsDb
        {
            get { return "SystemSettingsDb"; }
        }
    }
}
