using IRemoteControl;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RemoteControl.InvokeStateManager
{
    /// <summary>
    /// A message may carry any mix of these fields. The invoker applies width and height only when
    /// both are present.
    /// </summary>
    public class StrokeControlInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "StrokeControl";
        /// <summary>
        /// 笔画操作状态
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public StrokeActionEnum? strokeAction;

        /// <summary>
        /// 画笔Html颜色
        /// </summary>
        public string color;

        /// <summary>
        /// 画笔宽度
        /// </summary>
        public double? width;

        /// <summary>
        /// 画笔高度
        /// </summary>
        public double? height;

        /// <summary>
        /// 具体操作名称
        /// </summary>
        public string actionName;
    }
}
