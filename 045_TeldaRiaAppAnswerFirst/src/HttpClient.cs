/*
 * Fetches a path from a fixed local HTTP base address and decodes the whole response body as text,
 * using the encoding the caller passes.
 */
using System;
using System.Net;
using System.Text;

namespace TeldaRia.App.AnswerFirst
{
    public class HttpClient
    {
        private static string baseUrl = "http://localhost:7017";
        public static string Get(string source, Encoding encoding)
        {
            using (WebClient client = new WebClient())
            {
                byte[] data = client.DownloadData(new Uri(baseUrl + source));
                return encoding.GetString(data);
            }
        }
    }
}
