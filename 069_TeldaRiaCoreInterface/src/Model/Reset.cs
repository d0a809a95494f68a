namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// Reset
    /// </summary>
    public class Reset : Message
    {
        /// <summary>
        /// Reset
        /// </summary>
        public Reset() { }

        /// <summary>
        /// 消息在txPlatform中的类型
        /// </summary>
        public override string type
        {
            // Fixed tag; the carried classInfo travels with this message.
            get { return "Reset"; }
        }

        /// <summary>
        /// 班级信息
        /// </summary>
        public Classinfo classInfo { get; set; }
    }
}
