// Stand-in for the NginxService assembly that 002 and 036 load and the terminator plug-ins import:
// it starts the nginx program it is given and stops every process of that name (nginx by default).
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;

namespace NginxService
{
    [Export(typeof(INginxService.INginxService))]
    public class NginxService : INginxService.INginxService
    {
        private string _name = "nginx";

        public void Start(string exePath, string args)
        {
            _name = Path.GetFileNameWithoutExtension(exePath);
            Process.Start(new ProcessStartInfo(exePath, args) { WorkingDirectory = Path.GetDirectoryName(exePath), UseShellExecute = false });
        }

        public void Stop()
        {
            foreach (var p in Process.GetProcessesByName(_name))
            {
                p.Kill();
                p.WaitForExit(3000);
            }
        }
    }
}
