using System;

namespace TeldaRia.Terminator.Zalbenix.Model
{
    /// <summary>
    /// 远程登录课堂服务器返回的班级信息.
    /// </summary>
    public class ServerClassData
    {
        /// <summary>
        /// 班级唯一标识
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 创建课堂时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 结束课堂日期
        /// </summary>
        public string finishClassTime { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public Int32 id { get; set; }
        /// <summary>
        /// 上课区域服务器的IP地址
        /// </summary>
        public string teacherClassLanIp { get; set; }
        /// <summary>
        /// 创建班级的老师ID
        /// </summary>
        public Int32 userId { get; set; }
    }
}
