/*
 * Holds a screen recording message with the RecordScreen type value; its flags on, pause and stop
 * are nullable and can be left unset, and audioSrc holds several strings.
 */
using IRemoteControl;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RemoteControl.InvokeStateManager
{
    public class RecordScreenInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "RecordScreen";

        public bool? on { get; set; }
        public string actionName { get; set; }

        public bool? pause { get; set; }

        public bool? stop { get; set; }

        public string error { get; set; }
        public string[] audioSrc { get; set; }

        public string cmd { get; set; }

        public string targetName { get; set; }
    }
}
