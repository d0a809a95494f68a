// Stand-in for StrokeSync, the ink sync 060 PictureView loads by name: the picture's strokes are
// sent to every client connected to the port (the phones), as one Base64 ISF line each time they
// change; Gobackward takes the last stroke off the canvas into the removed strokes and Goforward
// puts the last removed one back (the remote's undo and redo).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Ink;

namespace IStrokeSync
{
    public interface IStrokeServer
    {
        void RegisterCanvas(InkCanvas canvas);
        Task ListenAsync(int port);
        void InitCurrentStrokes(StrokeCollection strokes);
        void InitCurrentRemovedStrokes(StrokeCollection strokes);
        StrokeCollection GetCurrentRemovedStrokes();
        void EmptyCurrentRemovedStrokes();
        void Goforward();
        void Gobackward();
    }
}

namespace StrokeSync
{
    [Export(typeof(IStrokeSync.IStrokeServer))]
    public class StrokeServer : IStrokeSync.IStrokeServer
    {
        private readonly List<StreamWriter> _clients = new List<StreamWriter>();
        private StrokeCollection _removed = new StrokeCollection();
        private InkCanvas _canvas;

        public void RegisterCanvas(InkCanvas canvas)
        {
            _canvas = canvas;
            _canvas.StrokeCollected += (s, e) => Send();
            _canvas.StrokeErased += (s, e) => Send();
        }

        public Task ListenAsync(int port)
        {
            if (port <= 0) return Task.FromResult(0);
            var listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            return Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    lock (_clients) _clients.Add(new StreamWriter(client.GetStream()) { AutoFlush = true });
                    Send();
                }
            });
        }

        public void InitCurrentStrokes(StrokeCollection strokes) => Ui(() => { _canvas.Strokes.Add(strokes); Send(); });

        public void InitCurrentRemovedStrokes(StrokeCollection strokes) => _removed = strokes;

        public StrokeCollection GetCurrentRemovedStrokes() => _removed;

        public void EmptyCurrentRemovedStrokes() => _removed = new StrokeCollection();

        public void Gobackward() => Ui(() =>
        {
            if (_canvas.Strokes.Count == 0) return;
            var stroke = _canvas.Strokes[_canvas.Strokes.Count - 1];
            _canvas.Strokes.Remove(stroke);
            _removed.Add(stroke);
            Send();
        });

        public void Goforward() => Ui(() =>
        {
            if (_removed.Count == 0) return;
            var stroke = _removed[_removed.Count - 1];
            _removed.Remove(stroke);
            _canvas.Strokes.Add(stroke);
            Send();
        });

        private void Ui(Action action) => _canvas.Dispatcher.Invoke(action);

        private void Send()
        {
            string isf = null;
            Ui(() =>
            {
                using (var ms = new MemoryStream())
                {
                    _canvas.Strokes.Save(ms, true);
                    isf = Convert.ToBase64String(ms.ToArray());
                }
            });
            lock (_clients)
                _clients.RemoveAll(c =>
                {
                    try { c.WriteLine(isf); return false; }
                    catch (IOException) { return true; }
                });
        }
    }
}
