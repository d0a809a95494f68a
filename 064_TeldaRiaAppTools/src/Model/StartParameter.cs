/*
 * Data that ScreenRecord fills and serializes to JSON as the recorder's command-line argument; the
 * property names become JSON keys exactly as written.
 */
using TeldaRia.Core.Interface.Model.UserBehavior;

namespace TeldaRia.App.Tools.Model
{
    public class StartParameter
    {
        public string UserDir { get; set; }
        public bool UseMobileAudioInputDevice { get; set; }
        public string RemoteParameter { get; set; }
        public NetDevice netDevice { get; set; }
        public string skin { get; set; }
    }
}
