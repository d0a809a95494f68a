namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// 学生信息
    /// </summary>
    public class Student
    {
        /// <summary>
        /// Student
        /// </summary>
        public Student() { }

        /// <summary>
        /// 用户名字
        /// </summary>
        public string uname { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string uid { get; set; }

    }
}
