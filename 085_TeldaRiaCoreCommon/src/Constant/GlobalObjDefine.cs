namespace TeldaRia.Core.Common.Constant
{
    /// <summary>
    /// Keys of the objects shared through GlobalVariant, and of the settings named here.
    /// </summary>
    public class GlobalObjDefine
    {
        public const string App = "App";

        public const string Browser = "Browser";

        public const string UserInfo = "UserInfo";

        public const string MainProcessId = "MainProcessId";

        public const string Kb2468871 = "Kb2468871";
    }
}
