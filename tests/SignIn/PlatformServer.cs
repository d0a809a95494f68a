using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace TeldaRia.Tests.SignIn
{
    /// <summary>
    /// Runs stubs/platform-server with its shipped data file on the port that
    /// tests/Config/dorlato.app.config names, and the node service stand-in on 7017 (which
    /// 085 HttpClient hard-wires).
    /// </summary>
    public class PlatformServer : IDisposable
    {
        private readonly Process[] _nodes;

        public PlatformServer()
        {
            var stubs = Path.Combine(RepoPaths.Root, "stubs");
            _nodes = new[] { Start(stubs, "platform-server/server.js 7118 " + Path.Combine(stubs, "platform-server/data.json"), 7118), Start(stubs, "node-service/node-service.js 7017", 7017) };
        }

        private static Process Start(string stubs, string args, int port)
        {
            var node = Process.Start(new ProcessStartInfo("node", Path.Combine(stubs, args)) { UseShellExecute = false, RedirectStandardOutput = true });
            for (var end = DateTime.Now.AddSeconds(10); DateTime.Now < end; Thread.Sleep(100))
            {
                try { using (new TcpClient("127.0.0.1", port)) return node; }
                catch (SocketException) { }
            }
            throw new TimeoutException(args);
        }

        public void Dispose()
        {
            foreach (var node in _nodes)
            {
                if (!node.HasExited)
                    node.Kill();
                node.WaitForExit(5000);
            }
        }
    }
}
