namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// ScreenCapture
    /// </summary>
    public class ScreenCapture : Message
    {
        /// <summary>
        /// ScreenCapture
        /// </summary>
        public ScreenCapture() { }

        /// <summary>
        /// 消息在txPlatform中的类型
        /// </summary>
        public override string type
        {
            // Fixed tag; maxWidth and maxHeight are nullable and may be left unset, while fps is
            // always sent, defaulting to zero.
            get { return "ScreenCapture"; }
        }

        /// <summary>
        /// 开启屏幕缩略图多功能
        /// </summary>
        public bool on { get; set; }

        /// <summary>
        /// 帧率
        /// </summary>
        public double fps { get; set; }

        /// <summary>
        /// 缩略图宽度
        /// </summary>
        public int? maxWidth { get; set; }

        /// <summary>
        /// 缩略图高度
        /// </summary>
        public int? maxHeight { get; set; }
    }
}
