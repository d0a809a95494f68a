namespace MobileTeaching
{
    /// <summary>
    /// 图片命令数据
    /// </summary>
    public class PicturePresenter
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 图像地址
        /// </summary>
        public string[] images { get; set; }
    }
}
