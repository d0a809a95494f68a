/*
 * Holds a team scoreboard message with the type Teams, the same value TeamScoresInvokeStateManager
 * uses, so the type alone does not tell them apart.
 */
using IRemoteControl;
using Newtonsoft.Json;

namespace RemoteControl.InvokeStateManager
{
    public class ScoreBoardInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "Teams";
        /// <summary>
        /// 有些版本用此字段存储输赢，以备不时之需
        /// </summary>
        public string remoteKey { get; set; }

        public bool? showScoreBoad { get; set; }
        public TeamInfo[] teams { get; set; }

        public bool? on { get; set; }
    }
}
