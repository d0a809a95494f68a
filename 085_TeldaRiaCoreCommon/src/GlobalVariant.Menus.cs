using System.IO;

namespace TeldaRia.Core.Common
{
    public static partial class GlobalVariant
    {
        /// <summary>
        /// 课堂文件目录: the current user's classroom files.
        /// </summary>
        public static string ClassroomFileDir
        {
            get { return Path.Combine(UserDir, "ClassroomFile"); }
        }
    }
}
