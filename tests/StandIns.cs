using System;
using System.Diagnostics;
using System.IO;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests
{
    /// <summary>A stand-in server process, up once its port answers, ended when disposed.</summary>
    public class StandIn : IDisposable
    {
        private readonly Process _process;

        public StandIn(string file, string args, int port)
        {
            // Both streams are redirected and read asynchronously with empty handlers, so a full
            // pipe cannot block the child.
            _process = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            _process.OutputDataReceived += (s, e) => { };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // The wait ends early if the process exits; it counts as up only if the port opened
            // and the process is still running.
            if (WaitFor(() => _process.HasExited || PortOpen(port), 10000) && !_process.HasExited)
                return;
            // A constructor that throws leaves no object for a using block to dispose, so the
            // process is ended here first.
            Dispose();
            throw new TimeoutException(file + " " + args);
        }

        public virtual void Dispose()
        {
            if (!_process.HasExited)
                _process.Kill();
            // Waits up to 5 s for the process to be gone.
            _process.WaitForExit(5000);
        }
    }

    /// <summary>Debian's pyftpdlib serving a temp folder to one user, as start.sh runs it.</summary>
    public sealed class FtpServer : StandIn
    {
        public readonly string Root;

        /// <summary>
        /// The folder is created first and its path passed on, so Root is known before the base
        /// constructor starts the server on it.
        /// </summary>
        public FtpServer(int port, string user, string password) : this(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"))).FullName, port, user, password) { }

        private FtpServer(string root, int port, string user, string password)
            : base("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d \"{root}\" -u {user} -P \"{password}\"", port)
        {
            Root = root;
        }

        public override void Dispose()
        {
            // The process is stopped before its folder is deleted.
            base.Dispose();
            Directory.Delete(Root, true);
        }
    }

    /// <summary>The platform server stand-in (stubs/platform-server) on a port, answering from a data file.</summary>
    public class PlatformServer : StandIn
    {
        public static readonly string ShippedData = Path.Combine(RepoPaths.Root, "stubs", "platform-server", "data.json");

        public PlatformServer(int port, string data)
            : base("node", $"\"{Path.Combine(RepoPaths.Root, "stubs", "platform-server", "server.js")}\" {port} \"{data}\"", port) { }
    }
}
