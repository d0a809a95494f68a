/*
 * Models a reply holding a result flag, a message and one ServerClassData record with integer ids
 * and string times and IP.
 */
using TeldaRia.Core.Interface;

namespace TeldaRia.View.ClassList.Model
{
    public class ServerResult
    {
        /// <summary>
        /// This result is a bool, whereas ClassData.result is an int.
        /// </summary>
        public bool result { get; set; }
        public ServerClassData data { get; set; }
        public string msg { get; set; }
    }
    public class ServerClassData
    {
        public string classId { get; set; }
        public string createTime { get; set; }
        public string finishClassTime { get; set; }
        public int id { get; set; }
        public string teacherClassLanIp { get; set; }
        /// <summary>
        /// userId is an int here, while OpenClass.userId is a string.
        /// </summary>
        public int userId { get; set; }
    }
}
