using System.ComponentModel.Composition;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.App.ZALBENIX
{
    [Export(typeof(IMonitorScreen))]
    public class MonitorScreen : SwitchBase, IMonitorScreen
    {
        public override bool Operator(bool ison)
        {
            // Captures one frame every four seconds, each limited to 250 by 250 pixels.
            var param = new ScreenCapture
            {
                fps = 0.25,
                on = ison,
                maxHeight = 250,
                maxWidth = 250
            };
            return this.Post(param);
        }
    }
}
