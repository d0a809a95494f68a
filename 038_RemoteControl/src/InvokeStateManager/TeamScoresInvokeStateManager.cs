/*
 * Carries only the Teams type value, which it shares with ScoreBoardInvokeStateManager.
 */
using IRemoteControl;
using Newtonsoft.Json;

namespace RemoteControl.InvokeStateManager
{
    /// <summary>
    /// 小组加分
    /// </summary>
    public class TeamScoresInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "Teams";
    }
}
