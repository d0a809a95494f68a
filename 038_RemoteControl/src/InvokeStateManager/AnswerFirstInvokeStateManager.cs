using IRemoteControl;

namespace RemoteControl.InvokeStateManager
{
    /// <summary>
    /// Type is "Race".
    /// </summary>
    public class AnswerFirstInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "Race";

        /// <summary>
        /// id:Guid.NewGuid() 配套：totalTime: 60
        /// </summary>
        public string id { get; set; }

        //startTime:Date.now() 配套：totalTime: 60

        public long? startTime { get; set; }
        /// <summary>
        /// 获胜者 配套：None为空, Race:null
        /// 结构 :["ID":"11","Name":"..."]
        /// </summary>
        public UserInfo winner{ get; set; }
        /// <summary>
        /// 加分 配套：Race:null,None:0 结构 {"ID":"11","Name":"...",score:100}   
        /// </summary>
        public int? score { get; set; }
    }
}
