/*
 * Sends HTTP POST requests with WebClient and returns the response body decoded as text. One
 * overload posts an empty body to a full URL. The other serializes a Message to JSON and posts it
 * to a path under the local service address. Both catch every exception, log it and return the
 * exception message in place of a response, so callers get a string either way.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;

namespace NodeService
{
    public class HttpClient
    {
        private static Encoding encoding = Encoding.UTF8;
        private static string baseUrl = "http://localhost:7017";
        public static string Post(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    // The body is zero bytes, so only the URL carries the request.
                    byte[] queryString = encoding.GetBytes("");
                    byte[] s = client.UploadData(new Uri(url), "POST", queryString);
                    return encoding.GetString(s);
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(HttpClient)).Error(string.Format("Pose数据到url:{0}时异常.", url), ex);
                return ex.Message;
            }
        }
        public static string Post(string source, Message message, Encoding encoding)
        {
            string json = null;
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                };
                // Indented output is flattened by dropping CRLF line breaks, while the indentation
                // spaces stay in the body.
                json = JsonConvert.SerializeObject(message, Newtonsoft.Json.Formatting.Indented, settings).Replace("\r\n", null);
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    byte[] jsonb = encoding.GetBytes(json);
                    byte[] s = client.UploadData(new Uri(baseUrl + source), "POST", jsonb);
                    return encoding.GetString(s);
                }
            }
            catch (Exception ex)
            {
                // json is still null here if serialization itself threw.
                LogManager.GetLogger(typeof(HttpClient)).Error(string.Format("Pose数据时异常:【source:{0}json:{1} url:{2}】.", source, json, baseUrl), ex);
                return ex.Message;
            }
        }
    }
}
