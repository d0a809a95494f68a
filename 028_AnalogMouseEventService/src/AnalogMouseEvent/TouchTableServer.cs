using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using IAnalogMouseEvent.Model;
using Newtonsoft.Json;

// The touch-table server that no file held, written from its one caller (Program): it listens on
// the port and raises each position a client sends (one JSON object a line).
namespace IAnalogMouseEvent.Model
{
    public class Pos
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}

namespace IAnalogMouseEvent
{
    public interface ITouchTableServer
    {
        event Action<Pos> TouchtabletCmdReceived;

        Task ListenAsync(int port);
    }
}

namespace AnalogMouseEvent
{
    public class TouchTableServer : IAnalogMouseEvent.ITouchTableServer
    {
        public event Action<Pos> TouchtabletCmdReceived;

        public Task ListenAsync(int port)
        {
            var listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            return Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    var _ = Task.Run(() => Receive(client));
                }
            });
        }

        private void Receive(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    TouchtabletCmdReceived?.Invoke(JsonConvert.DeserializeObject<Pos>(line));
                }
            }
        }
    }
}
