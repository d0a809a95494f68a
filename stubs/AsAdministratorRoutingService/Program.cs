// Stand-in for AsAdministratorRoutingService.exe (Tools\Service\AsAdministratorRoutingService), the
// Windows elevation broker that 082 starts with {'MainProcessId':pid}. It listens on the IPC channel
// that 085's AdministratorRoutingService sends to and starts each requested program (Base64 of
// {'FileFullName':..,'Arguments':..}) as given: there is no UAC here to elevate through. It ends
// with the main process.
using System;
using System.Diagnostics;
using System.Text;
using Communication.Impl;
using Newtonsoft.Json.Linq;

namespace AsAdministratorRoutingService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new IpcServer();
            server.DataReceived += message =>
            {
                var parameter = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(message)));
                Process.Start((string)parameter["FileFullName"], (string)parameter["Arguments"] ?? "");
            };
            server.Listen("AsAdministratorRoutingService", "AsAdministratorRoutingServiceModule", "AsAdministratorRoutingServicePort");
            Console.WriteLine("listening");
            var mainProcessId = args.Length > 0 ? (int?)JObject.Parse(args[0])["MainProcessId"] : null;
            if (mainProcessId == null)
            {
                Console.ReadLine();
                return;
            }
            try { Process.GetProcessById(mainProcessId.Value).WaitForExit(); } catch (ArgumentException) { }
        }
    }
}
