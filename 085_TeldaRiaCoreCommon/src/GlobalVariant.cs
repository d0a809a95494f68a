/*
 * Keeps process-wide state in static members: typed values stored by key, a map from names to
 * running process ids, and folder paths derived from Root and the signed-in user. Paths are
 * combined on every read, so they follow the current Root and user. Port and GroupHost are read
 * from the config helper on every access. Keys come from the GlobalObjDefine constants; for
 * example, the signed-in user is stored under UserInfo.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.Model.User;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// Values shared by the platform and its plug-ins within one application domain.
    /// </summary>
    public static partial class GlobalVariant
    {
        /// <summary>
        /// Values are stored as object. GetValue returns default(T) both when the key is missing
        /// and when the stored value is of another type.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Holds one process id per name; setting a name again replaces its id.
        /// </summary>
        private static readonly ConcurrentDictionary<string, int> _runningProcesses = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// 程序根目录
        /// </summary>
        public static string Root { get; set; }

        public static string ImagePath { get; set; }

        public static string BinDir
        {
            get { return Path.Combine(Root, "bin"); }
        }

        public static string MenusDir
        {
            get { return Path.Combine(Root, "Plugins", "Menus"); }
        }

        public static string TempDir
        {
            get { return Path.Combine(Path.GetTempPath(), "TeldaRia"); }
        }

        /// <summary>
        /// 当前用户的数据目录; null while nobody is signed in.
        /// </summary>
        public static string UserDir
        {
            get
            {
                var user = GetUser();
                return user == null ? null : Path.Combine(Root, "UserData", user.id);
            }
        }

        /// <summary>
        /// 本地课堂服务端口
        /// </summary>
        public static int Port
        {
            get { return ConfigAppSettingsHelper.GetInstance().GetIntValue("port", 7017); }
        }

        /// <summary>
        /// 分组服务地址
        /// </summary>
        public static string GroupHost
        {
            get { return ConfigAppSettingsHelper.GetInstance().GetStringValue("GroupHost", ""); }
        }

        /// <summary>
        /// 当前上课的班级
        /// </summary>
        public static ClassModel CurrentClass { get; set; }

        /// <summary>
        /// 当前授课记录
        /// </summary>
        public static int TeachRecordID { get; set; }

        /// <summary>
        /// 登录时间 (the server's time at sign-in)
        /// </summary>
        public static string LoginTime { get; set; }

        public static app_user GetUser()
        {
            return GetValue<app_user>(GlobalObjDefine.UserInfo);
        }

        public static T GetValue<T>(string name)
        {
            object value;
            // The is-check also fails for a stored null, which therefore comes back as default(T).
            return _values.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public static void SetValue<T>(string name, T value)
        {
            _values[name] = value;
        }

        public static void SetRunningProcess(string name, int processId)
        {
            _runningProcesses[name] = processId;
        }

        public static void RemoveRunningProcess(string name)
        {
            int processId;
            _runningProcesses.TryRemove(name, out processId);
        }

        public static string[] GetRunningProcessIds()
        {
            // Returns a snapshot of the ids as strings, in no set order.
            return _runningProcesses.Values.Select(id => id.ToString()).ToArray();
        }
    }
}
