/*
 * Wraps a server-sent-events subscription and a static form-style HTTP POST helper. Start opens an
 * event stream on the stored URL. It reports each state change as the state's name and passes on
 * every received event to subscribers. Stop and Dispose cancel the one token source that Start
 * hands to the stream. The POST helper is independent of the instance and reports every failure as
 * a null result.
 */
using EventSource4Net;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace TeldaRia.App.WhiteBoard
{
    public class SSEHelper : IDisposable
    {
        private string _url;
        /// <summary>
        /// A single token source serves Start, Stop and Dispose. Once cancelled it stays cancelled,
        /// so a Start after Stop passes a token that is already cancelled.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        public event Action<string> OnStateChanged;
        public event Action<ServerSentEvent> OnEventReceived;

        public SSEHelper(string url)
        {
            _url = url;
        }

        public void Start()
        {
            // The EventSource is a local, and it can be ended only through the token. Its handlers
            // are attached before Start so that early state changes reach subscribers.
            var es = new EventSource4Net.EventSource(new Uri(_url), 250);
            es.StateChanged += (o, e) =>
            {
                OnStateChanged?.Invoke(e.State.ToString());
            };
            es.EventReceived += (o, e) =>
            {
                OnEventReceived?.Invoke(e.Message);
            };
            es.Start(cts.Token);
        }

        public void Stop()
        {
            cts.Cancel();
        }

        /// <summary>
        /// Argument checks throw inside the try and are caught, so a missing URL or encoding, a
        /// network error or an HTTP error status all come back as null. The caller owns a non-null
        /// response and should dispose it.
        /// </summary>
        public static HttpWebResponse PostHttpResponse(string url, string json, int? timeout, Encoding requestEncoding)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    throw new ArgumentNullException("url");
                }
                if (requestEncoding == null)
                {
                    throw new ArgumentNullException("requestEncoding");
                }
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // The timeout is in milliseconds. A null timeout leaves HttpWebRequest's default
                // in place.
                if (timeout.HasValue)
                {
                    request.Timeout = timeout.Value;
                }
                // When the body is blank, the request stream is never opened and the POST is sent
                // with no content.
                if (!string.IsNullOrWhiteSpace(json))
                {
                    byte[] buffer = requestEncoding.GetBytes(json);
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(buffer, 0, buffer.Length);
                    }
                }
                Debug.WriteLine($"url:{url},post:{json}");
                return request.GetResponse() as HttpWebResponse;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void Dispose()
        {
            // The null-conditional calls, together with clearing cts, let Dispose be called more
            // than once without throwing.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
            _url = null;
        }
    }
}
