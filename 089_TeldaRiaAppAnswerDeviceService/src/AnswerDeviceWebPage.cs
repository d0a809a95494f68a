using System;
using TeldaRia.Core.WebBrowser;

namespace TeldaRia.App.AnswerDevice.Service
{
    /// <summary>
    /// The answer windows' page (assets:// or http). Its messages go to receiveMsgEvent; when it
    /// uploads a question (the JSON of an AnswersCollection, after uploadData) the question is
    /// saved and webPageEvent tells the windows that the page is done.
    /// </summary>
    public class AnswerDeviceWebPage : WebPage
    {
        public static event Action webPageEvent;

        public static event Action<string> receiveMsgEvent;

        public AnswerDeviceWebPage(string name, string url) : base(name, url) { }

        protected override void OnWebPageMessageReceived(string messageBody)
        {
            receiveMsgEvent?.Invoke(messageBody);
        }

        /// <summary>Called by the page (callee.csharp) with the question and its answers.</summary>
        public void SaveAnswerData(string answersJson, string msgId)
        {
            AppService.Instance.SaveAnswerData(answersJson);
            webPageEvent?.Invoke();
        }
    }
}
