/*
 * Command payload for the textbook module, its type defaulting to Textbook.
 */
using Newtonsoft.Json.Linq;
using IRemoteControl;
using System.ComponentModel.Composition;

namespace RemoteControl.InvokeStateManager
{
    public class TextbookInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "Textbook";
    }
}
