/*
 * Posts a model as JSON to a fixed local base URL plus the given path and returns the response
 * body, decoded with the given encoding.
 */
using System;
using System.Net;
using System.Text;
using AnswerFirst.Application.Model;
using Newtonsoft.Json;
using Formatting = Newtonsoft.Json.Formatting;

namespace AnswerFirst.Application
{
    /// <summary>
    /// 发送数据工具类
    /// </summary>
    public class HttpClient
    {
        private static string baseUrl= "http://localhost:7017";
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <returns></returns>
        public static string Post(string source, Model.Message message, Encoding encoding)
        {
            string json = null;
            try
            {
                JsonSerializerSettings setting = new JsonSerializerSettings();
                setting.NullValueHandling = NullValueHandling.Ignore;
                // Null properties are dropped and the indented output loses its line breaks, e.g.
                // {  "type": "Race",  "on": false} with no id.
                json = JsonConvert.SerializeObject(message, Formatting.Indented, setting).Replace("\r\n", string.Empty);
                using (WebClient wc = new WebClient())
                {
                    wc.Headers.Add(@"Content-Type", @"application/x-www-form-urlencoded");
                    byte[] postData = encoding.GetBytes(json);
                    byte[] responseData = wc.UploadData(new Uri(baseUrl + source), "POST", postData);
                    return encoding.GetString(responseData);
                }
            }
            catch (Exception ex)
            {
                Log.Logger?.Error(string.Format("Pose数据时异常:【source:{0}json:{1} url:{2}】.", source,json,baseUrl), ex);
                // Any failure is logged and the exception's message is returned in place of a
                // response body, so the return value alone does not show whether the post
                // succeeded.
                return ex.Message;
            }
        }
    }
}
