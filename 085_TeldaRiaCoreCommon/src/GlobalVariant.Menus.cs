using System.IO;
using TeldaRia.Core.Interface.Model.UserBehavior;

namespace TeldaRia.Core.Common
{
    public static partial class GlobalVariant
    {
        /// <summary>
        /// 存储设备: the platform's storage device, fetched by the main toolbar (082).
        /// </summary>
        public static NetDevice NetDevice { get; set; }

        /// <summary>
        /// 课堂文件目录: the current user's classroom files.
        /// </summary>
        public static string ClassroomFileDir
        {
            get { return Path.Combine(UserDir, "ClassroomFile"); }
        }
    }
}
