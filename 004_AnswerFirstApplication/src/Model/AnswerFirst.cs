using IRemoteControl;

namespace AnswerFirst.Application.Model
{
    /// <summary>
    /// A Race message: posted to start ({on:true,id,startTime}) or close ({on:false}) a round, and
    /// read back from node, where the round's first answer names the winner and a praise adds a score.
    /// </summary>
    public class AnswerFirst : Message
    {
        public bool on { get; set; }
        public string id { get; set; }
        public long? startTime { get; set; }
        public UserInfo winner { get; set; }
        public int? score { get; set; }
    }
}
