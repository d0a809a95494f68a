using IRemoteControl;

namespace RemoteControl.InvokeStateManager
{
    /// <summary>
    /// 随机点名
    /// </summary>
    public class RandomCallInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "SelectStudent";
        /// <summary>
        /// RandomSelect 开始|停止 抽选动画
        /// </summary>
        public bool? randomSelect { get; set; }

        /// <summary>
        /// selected 点名到的学生
        /// </summary>
        public UserInfo selected { get; set; }

        /// <summary>
        /// 加分
        /// </summary>
        public int? score { get; set; }
    }
}
