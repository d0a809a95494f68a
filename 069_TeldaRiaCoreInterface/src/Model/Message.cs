namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// 抽象message
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Message
        /// </summary>
        public Message() { }

        /// <summary>
        /// 消息在txPlatform中的类型
        /// </summary>
        public virtual string type { get; set; }

        /// <summary>
        /// 操作错误的原因
        /// </summary>
        public object error { get; set; }

        /// <summary>
        /// 结果
        /// </summary>
        public object result { get; set; }
    }
}
