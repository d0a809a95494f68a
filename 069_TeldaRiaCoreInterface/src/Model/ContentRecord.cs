namespace TeldaRia.Core.Interface.Model
{
    public class ContentRecord
    {
        /// <summary>
        /// TeachID links records to a TeachRecord; RecordType holds a RecordTypes value.
        /// </summary>
        public int RecordID { get; set; }

        /// <summary>
        /// 课堂标识
        /// </summary>
        public int TeachID { get; set; }

        /// <summary>
        /// 记录类型
        /// </summary>
        public int RecordType { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }
}
