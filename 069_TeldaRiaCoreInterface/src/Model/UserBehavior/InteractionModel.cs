namespace TeldaRia.Core.Interface.Model.UserBehavior
{
    /// <summary>
    /// Wrapper whose interaction array may hold several records sent in one batch.
    /// </summary>
    public class InteractionModel
    {
        public InteractionModel() { }

        public Interaction[] interaction { get; set; }

    }

    /// <summary>
    /// All fields are strings, including IDs and reportTime, so formatting is left to the producer.
    /// </summary>
    public class Interaction
    {
        /// <summary>
        /// 应用版本
        /// </summary>
        public string clientVersion { get; set; }
        /// <summary>
        /// 应用类型
        /// </summary>
        public string clientType { get; set; }
        /// <summary>
        /// 交互行为ID
        /// </summary>
        public string actionId { get; set; }
        /// <summary>
        /// 交互行为名称
        /// </summary>
        public string actionName { get; set; }
        /// <summary>
        /// 教师ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 教师姓名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 班级ID(本系统班级id)
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }
        /// <summary>
        /// 学段ID
        /// </summary>
        public string phaseId { get; set; }
        /// <summary>
        /// 学段名称
        /// </summary>
        public string phase { get; set; }
        /// <summary>
        /// 年级（本系统职业）ID
        /// </summary>
        public string gradeLevelId { get; set; }
        /// <summary>
        /// 年级(本系统职业)
        /// </summary>
        public string gradeLevel { get; set; }
        /// <summary>
        /// 科目ID
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string subject { get; set; }
        /// <summary>
        /// 学校ID(本系统学校id)
        /// </summary>
        public string orgId { get; set; }
        /// <summary>
        /// 批次号(此次交互记录生成的唯一标识，用于区分上一次或下一次交互课程行为数据)
        /// </summary>
        public string batch { get; set; }
        /// <summary>
        /// 交互行为上报时间
        /// </summary>
        public string reportTime { get; set; }

    }
}
