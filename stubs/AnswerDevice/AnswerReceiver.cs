// Stand-in for the clicker answer receiver (the base station the student cards talk to, and its
// vendor driver), which these machines lack. A card is "pressed" with Press(cardId, answer); while
// a question is posted the receiver reports it as the driver does, through IAnswerDevice.EventData
// with CALLBACK_DATA.MSG_ANSWER_DATA: (receiver 0, kind, milliseconds since the question was
// posted, "cardId,answer"). With the whitelist enabled, cards not on it are not heard.
// In a run, cards are pressed from outside: with ANSWERDEVICE_PORT set, the open receiver takes
// UDP datagrams "cardId,answer" on 127.0.0.1:<port> (e.g. echo -n C1,A >/dev/udp/127.0.0.1/<port>).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TeldaRia.Core.Interface;

namespace AnswerDeviceStandIn
{
    public class AnswerReceiver : IAnswerDevice
    {
        private readonly List<string> _whiteList = new List<string>();
        private bool _open, _whiteListOn, _answering;
        private DateTime _postTime;
        private UdpClient _radio;

        /// <summary>The receiver last created, so a run or a test can press cards on it.</summary>
        public static AnswerReceiver Current { get; private set; }

        public AnswerReceiver()
        {
            Current = this;
        }

        public Action<int, CALLBACK_DATA, int, string> EventData { get; set; }

        public void Init() { }

        public bool EnumDevices() { return true; }

        public void CheckDevice(out bool isCheck) { isCheck = _open; }

        public void OpenDevice()
        {
            _open = true;
            int port;
            if (_radio != null || !int.TryParse(Environment.GetEnvironmentVariable("ANSWERDEVICE_PORT"), out port))
                return;
            _radio = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new System.Threading.Thread(() =>
            {
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    while (true)
                    {
                        var parts = Encoding.UTF8.GetString(_radio.Receive(ref from)).Trim().Split(new[] { ',' }, 2);
                        // A handler's exception ends only that press; closing the receiver ends the loop.
                        try { Press(parts[0], parts.Length > 1 ? parts[1] : ""); }
                        catch (Exception) { }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void CloseDevice()
        {
            _open = _answering = false;
            _radio?.Close();
            _radio = null;
        }

        public void CloseDevice2() { CloseDevice(); }

        public void EnableWhiteList() { _whiteListOn = true; }

        public void DenableWhiteList() { _whiteListOn = false; }

        public DeviceStatus GetDeviceStatus() { return new DeviceStatus { WhiteListStatus = _whiteListOn }; }

        public void AddWhiteList(List<string> cardIdList)
        {
            lock (_whiteList)
                foreach (var id in cardIdList)
                    if (!_whiteList.Contains(id)) _whiteList.Add(id);
        }

        public void RemoveFromWhiteList(string cardId)
        {
            lock (_whiteList) _whiteList.Remove(cardId);
        }

        public List<string> GetWhiteList()
        {
            lock (_whiteList) return new List<string>(_whiteList);
        }

        public void PostQuestion(WorkMode mode, string param, string key, out bool isPost)
        {
            isPost = _open;
            _answering = _open;
            _postTime = DateTime.Now;
        }

        public void StopAnswer() { _answering = false; }

        /// <summary>A student presses a card; false when the receiver does not pass the answer on.</summary>
        public bool Press(string cardId, string answer)
        {
            if (!_answering || (_whiteListOn && !GetWhiteList().Contains(cardId)))
                return false;
            EventData?.Invoke(0, CALLBACK_DATA.MSG_ANSWER_DATA, (int)(DateTime.Now - _postTime).TotalMilliseconds, cardId + "," + answer);
            return true;
        }
    }
}
