using System.Globalization;
using System.Threading.Tasks;
using TeldaRia.Core.Common;

namespace TeldaRia.Core.Basic
{
    /// <summary>
    /// The terminal's environment (system, language) that CheckEnvInfo gathers in the background.
    /// </summary>
    public class GlobalEnvironment
    {
        public static GlobalEnvironment Instance { get; } = new GlobalEnvironment();

        public Task StartTask()
        {
            return Task.Run(() => Logger.Log.InfoFormat("终端环境: {0}, {1}, CLR {2}, {3}", System.Environment.MachineName,
                System.Environment.OSVersion, System.Environment.Version, CultureInfo.CurrentUICulture.Name));
        }
    }
}
