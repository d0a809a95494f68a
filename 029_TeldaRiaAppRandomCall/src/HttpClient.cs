using System;
using System.Net;
using System.Text;

namespace TeldaRia.App.RandomCall
{
    /// <summary>
    /// Every request goes to the fixed local base address; the source path is appended as given, so
    /// it should start with a slash.
    /// </summary>
    public class HttpClient
    {
        static string baseUrl = "http://localhost:7017";
        public static string Get(string source, Encoding encoding)
        {
            using (WebClient client = new WebClient())
            {
                Byte[] data = client.DownloadData(new Uri(baseUrl + source));
                return encoding.GetString(data);
            }
        }
    }
}
