namespace TeldaRia.Core.Common
{
    public static partial class GlobalVariant
    {
        /// <summary>
        /// 当前作答模式: the work mode of the answering session that holds the answer device.
        /// </summary>
        public static string CurrentWorkMode { get; set; }
    }
}
