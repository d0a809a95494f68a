using System;
using Newtonsoft.Json;

namespace TeldaRia.Core.WebBrowser
{
    /// <summary>
    /// Messages between C# and the page: to the page a script that hands it
    /// {id, tag, action, arguments}; from the page {action, arguments, id, callback}.
    /// </summary>
    public static class JsonHelper
    {
        public static string GenerateMessageId()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static string SerializeMsg(string id, string tag, string action, object[] args)
        {
            return JsHelper.JsInvokeString(JsonConvert.SerializeObject(new JsMessage { id = id, tag = tag, action = action, arguments = args ?? new object[0] }));
        }

        public static JsMessage DeserializeMsg(string json)
        {
            return JsonConvert.DeserializeObject<JsMessage>(json);
        }
    }

    public class JsMessage
    {
        public string id;
        public string tag;
        public string action;
        public string callback;
        public object[] arguments = new object[0];
    }

    /// <summary>
    /// Scripts that call the page's bridge object callee.
    /// </summary>
    public static class JsHelper
    {
        public static string JsInvokeString(string message)
        {
            return "callee.invoke(" + message + ")";
        }

        public static string OnWebPageMessageString(string messageBody)
        {
            return "callee.onMessage(" + JsonConvert.SerializeObject(messageBody) + ")";
        }

        public static string OnErrorMessageString(string messageError, string tag, string msgId)
        {
            return "callee.onError(" + JsonConvert.SerializeObject(new { message = messageError, tag, id = msgId }) + ")";
        }
    }
}
