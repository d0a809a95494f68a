/*
 * Command payload for the switch-learning module, its type defaulting to SwitchLearning.
 */
using Newtonsoft.Json.Linq;
using IRemoteControl;
using System.ComponentModel.Composition;

namespace RemoteControl.InvokeStateManager
{
    public class SwitchLearningStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "SwitchLearning";
    }
}
