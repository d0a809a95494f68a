namespace IRemoteControl
{
    /// <summary>
    /// 基类方法(命令的类型,是否为关状态,标准)
    /// </summary>
    public abstract class BaseInvokeStateManager
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public abstract string type { get; set; }

        /// <summary>
        /// 判断开或关中的一种
        /// </summary>
        public bool on { get; set; }

        /// <summary>
        /// 客户端
        /// </summary>
        public string client { get; set; } = "Pc";
    }
}
