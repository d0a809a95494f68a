namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// SendFiles
    /// </summary>
    public class SendFiles : Message
    {
        /// <summary>
        /// SendFiles
        /// </summary>
        public SendFiles() { }

        /// <summary>
        /// 消息在txPlatform中的类型
        /// </summary>
        public override string type
        {
            // Fixed tag; paths may be null when no files are given.
            get { return "SendFiles"; }
        }

        /// <summary>
        /// 输出的路径
        /// </summary>
        public string[] paths { get; set; }
    }
}
