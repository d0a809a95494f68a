/*
 * Posts a message as JSON to a path under a fixed local base URL and returns the decoded response
 * text.
 */
using System;
using System.Net;
using System.Text;
using TeldaRia.Core.Interface.Model;
using Newtonsoft.Json;

namespace TeldaRia.Core.Common
{
    public partial class HttpClient
    {
        public static string Post(string source, Message message, Encoding encoding)
        {
            string strRes = null;
           
            try
            {
                var jsonSerializerSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

                // Null properties are omitted, and the indented JSON loses its CRLF line breaks
                // but keeps its indentation spaces. The body is then sent in the given encoding
                // with a form-urlencoded content type.
                strRes = (JsonConvert.SerializeObject(message, Formatting.Indented, jsonSerializerSettings)).Replace("\r\n", null);

                using (var client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    var data = encoding.GetBytes(strRes);
                    var response = client.UploadData(new Uri(baseUrl + source), "POST", data);
                    return encoding.GetString(response);
                }
            }
            catch (Exception ex)
            {
                Logger.Log?.Error("Pose数据时异常:【source:"+source+"json:"+strRes+" url:"+baseUrl+"】.", ex);
                // Failures are logged with the source, the JSON and the base URL, and callers
                // receive the exception message as if it were the response text.
                return ex.Message;
            }
        }

        private static string baseUrl = "http://localhost:7017";
    }
}
