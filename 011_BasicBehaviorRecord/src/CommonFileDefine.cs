/*
 * Holds the static state shared by BasicBehavior and UserActionService: identity and version
 * values, the pending record list and the session timestamps, with defaults set when the type is
 * first used.
 */
namespace BasicBehaviorRecord
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Reflection;
    using BasicBehaviorRecord.Interface.Model;
    using log4net;

    internal class CommonFileDefine
    {
        internal static string AppId;

        /// <summary>
        /// 32 hex digits without dashes; SaveLocalFile puts it in the file name and replaces it
        /// after each save, so every saved file gets its own name.
        /// </summary>
        internal static string Id { get; set; }  = Guid.NewGuid().ToString("N");

        internal static string UserActionPath = "UserActions";

        internal static string Host = ConfigurationManager.AppSettings["host"];

        internal static string User = ConfigurationManager.AppSettings["user"];

        internal static string Psw = ConfigurationManager.AppSettings["psw"];

        internal static string UserId = string.Empty;

        internal static List<RecordInfo> UserActionList = new List<RecordInfo>();

        internal static List<IntPtr> WindowHandles = new List<IntPtr>();

        internal static ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal static string CurrentVersion { get; set; }

        internal static DateTime StartRecordTime { get; set; }

        internal static DateTime EndRecordTime { get; set; }
        internal static string rely_os { get; set; } = Environment.OSVersion.ToString();
        internal static string rely_hardware { get; set; }
        internal static string rely_soft { get; set; }

        /// <summary>
        /// Filled from Environment.Version, which is the runtime version, not the OS version.
        /// </summary>
        internal static string rely_os_version { get; set; } = Environment.Version.ToString();
        internal static string rely_soft_version { get; set; }
    }
}
