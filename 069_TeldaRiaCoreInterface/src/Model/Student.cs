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

        public int student_id { get; set; }

        public string student_num { get; set; }

        public string student_name { get; set; }

        /// <summary>
        /// 答题器序列号
        /// </summary>
        public string card_id { get; set; }

        public string class_id { get; set; }

    }
}
