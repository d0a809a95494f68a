namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// ScreenBroadcast
    /// </summary>
    public class ScreenBroadcast : Message
    {
        /// <summary>
        /// ScreenBroadcast
        /// </summary>
        public ScreenBroadcast() { }

        /// <summary>
        /// 消息在txPlatform中的类型
        /// </summary>
        public override string type
        {
            // Fixed tag; the nullable bitrate, width and height may be omitted, leaving the choice
            // to the receiver.
            get { return "ScreenBroadcast"; }
        }

        /// <summary>
        /// 开启屏幕广播
        /// </summary>
        public bool on { get; set; }

        /// <summary>
        /// 广播地址
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 广播的ffmpeg完整路径(包含文件名)
        /// </summary>
        public string ffmpeg { get; set; }

        /// <summary>
        /// 广播中的vlc完整路径(包含文件名)
        /// </summary>
        public string vlc { get; set; }

        /// <summary>
        /// 广播比特率
        /// </summary>
        public int? bitrate { get; set; }

        /// <summary>
        /// 广播宽度为整数
        /// </summary>
        public int? width { get; set; }

        /// <summary>
        /// 广播高度为整数
        /// </summary>
        public int? height { get; set; }
    }
}
