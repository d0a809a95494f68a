/*
 * VideoCast payload that declares its own on flag, false by default.
 */
using IRemoteControl;

namespace RemoteControl.InvokeStateManager
{
    public class VideoCastInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "VideoCast";

        public bool on { get; set; }
    }
}
