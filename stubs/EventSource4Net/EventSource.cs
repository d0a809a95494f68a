// Stand-in for the EventSource4Net package (not served here): a server-sent-events client with the
// members 036, 038, 039 and 065 call. Start(token) reads the stream on a worker thread; each event
// (data lines up to a blank line) is raised as EventReceived; a dropped or refused connection is
// retried after `timeout` milliseconds until the token is cancelled. Only data fields are read.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace EventSource4Net
{
    public enum EventSourceState { CONNECTING, OPEN, CLOSED }

    public class ServerSentEvent
    {
        public string Data { get; set; }
    }

    public class ServerSentEventReceivedEventArgs : EventArgs
    {
        public ServerSentEventReceivedEventArgs(ServerSentEvent message) { Message = message; }
        public ServerSentEvent Message { get; private set; }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(EventSourceState state) { State = state; }
        public EventSourceState State { get; private set; }
    }

    public class EventSource
    {
        private readonly Uri _url;
        private readonly int _timeout;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<ServerSentEventReceivedEventArgs> EventReceived;

        public EventSource(Uri url, int timeout)
        {
            _url = url;
            _timeout = timeout;
        }

        public void Start(CancellationToken stopToken)
        {
            Task.Factory.StartNew(() => Run(stopToken), TaskCreationOptions.LongRunning);
        }

        private void SetState(EventSourceState state)
        {
            StateChanged?.Invoke(this, new StateChangedEventArgs(state));
        }

        private void Run(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                SetState(EventSourceState.CONNECTING);
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(_url);
                    request.Accept = "text/event-stream";
                    request.Timeout = Timeout.Infinite;
                    request.ReadWriteTimeout = Timeout.Infinite;
                    // A stream of its own: it does not hold one of the connections that the
                    // program's other requests to the same host share (.NET Framework does not
                    // limit loopback hosts; Mono does, to two).
                    request.ConnectionGroupName = "EventSource-" + GetHashCode();
                    using (token.Register(request.Abort))
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        SetState(EventSourceState.OPEN);
                        Read(reader, token);
                    }
                }
                catch (Exception)
                {
                }
                SetState(EventSourceState.CLOSED);
                if (!token.IsCancellationRequested) Thread.Sleep(_timeout);
            }
        }

        private void Read(StreamReader reader, CancellationToken token)
        {
            var data = new StringBuilder();
            string line;
            while (!token.IsCancellationRequested && (line = reader.ReadLine()) != null)
            {
                if (line.Length == 0)
                {
                    if (data.Length > 0)
                        EventReceived?.Invoke(this, new ServerSentEventReceivedEventArgs(new ServerSentEvent { Data = data.ToString(0, data.Length - 1) }));
                    data.Clear();
                }
                else if (line.StartsWith("data:"))
                    data.Append(line.StartsWith("data: ") ? line.Substring(6) : line.Substring(5)).Append('\n');
            }
        }
    }
}
