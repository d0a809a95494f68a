// Stand-in for AsAdministratorRoutingService.exe (Tools\Service\AsAdministratorRoutingService), the
// Windows elevation broker that 082 starts with {'MainProcessId':pid}. It listens on the IPC channel
// that 085's AdministratorRoutingService sends to and starts each requested program (Base64 of
// {'FileFullName':..,'Arguments':..}) as given: there is no UAC here to elevate through. It ends
// with the main process.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Communication.Impl;
using Newtonsoft.Json.Linq;

namespace AsAdministratorRoutingService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Started by 082's path (Root + Tools\Service\...), Mono takes the install root as the
            // base: the parts beside the program are loaded from its own folder.
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', Path.DirectorySeparatorChar));
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string file = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            Serve(args);
        }

        private static void Serve(string[] args)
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
            // Mono's WaitForExit returns at once for a process that is not its child: polled.
            try
            {
                var main = Process.GetProcessById(mainProcessId.Value);
                while (!main.HasExited) Thread.Sleep(500);
            }
            catch (ArgumentException) { }
        }
    }
}
