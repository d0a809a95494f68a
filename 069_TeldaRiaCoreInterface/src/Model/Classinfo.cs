namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// 班级信息
    /// </summary>
    public class Classinfo
    {
        /// <summary>
        /// Classinfo
        /// </summary>
        public Classinfo() { }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 班级的成员
        /// </summary>
        public Student[] students { get; set; }

    }
}
