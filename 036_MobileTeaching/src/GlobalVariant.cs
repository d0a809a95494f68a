using MobileTeaching.Model;

namespace MobileTeaching
{
    /// <summary>
    /// 全局变量
    /// </summary>
    /// <remarks>作用于进程内</remarks>
    public class GlobalVariant
    {
        /// <summary>
        /// 启动程序参数
        /// </summary>
        public static StartParameter StartParameter;

    }
}
