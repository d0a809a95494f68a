namespace TeldaRia.Core.Interface.Model.User
{
    /// <summary>
    /// 班级表
    /// </summary>
    public class app_class : IEntity
    {
        /// <summary>
        /// 班级表唯一标识
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string class_name { get; set; }

        /// <summary>
        /// 同名段
        /// </summary>
        public string class_num { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        public string s_create_id { get; set; }
    }
}
