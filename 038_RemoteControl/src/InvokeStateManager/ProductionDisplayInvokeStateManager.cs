using IRemoteControl;

namespace RemoteControl.InvokeStateManager
{
    /// <summary>
    /// The invoker decides close, paging, start or rotation from on, actionType, pk and angle
    /// together.
    /// </summary>
    public class ProductionDisplayInvokeStateManager:BaseInvokeStateManager
    {
        public override string type { get; set; } = "ProductionDisplay";
        /// <summary>
        /// 开启|关闭展示
        /// 该属性不为空时直接启动作品展示UI,为空时直接通知作品展示模块指定动作
        /// </summary>
        public bool on;
        /// <summary>
        /// 数据
        /// </summary>
        public string pk;

        /// <summary>
        /// 动作类型，rotation paging
        /// </summary>
        public string actionType;

        /// <summary>
        /// 展示角度
        /// </summary>
        public double? angle;

        /// <summary>
        /// 动作备注，如【旋转】，启动加载完成后将发送信号
        /// </summary>
        public string actionName;                                                     
    }
}
