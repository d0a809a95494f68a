// Stand-in for nginx-rtmp-win32\nginx.exe, which 036 starts (and restarts after a video cast)
// through NginxService: it holds the RTMP port (1935, or the first argument) on this machine and
// runs until it is stopped. It serves no RTMP: connections are accepted and closed.
using System.Net;
using System.Net.Sockets;

namespace Nginx
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 && int.TryParse(args[0], out var port) ? port : 1935);
            listener.Start();
            while (true)
            {
                listener.AcceptTcpClient().Close();
            }
        }
    }
}
