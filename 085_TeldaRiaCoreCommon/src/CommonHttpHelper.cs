/*
 * Sends a URL-encoded form POST and reads the reply as UTF-8 text. The caller passes the response
 * from CreatePostHttpResponse to GetResponseString, which disposes it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// Form posts to the platform's group host.
    /// </summary>
    public static class CommonHttpHelper
    {
        public static HttpWebResponse CreatePostHttpResponse(string url, IDictionary<string, string> parameters)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Only the values are URL-encoded, and keys are joined as given, so a value of "x y"
            // under key a becomes a=x+y.
            var body = Encoding.UTF8.GetBytes(string.Join("&", parameters.Select(p => p.Key + "=" + WebUtility.UrlEncode(p.Value))));
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            // GetResponse throws WebException on error status codes instead of returning a
            // response.
            return (HttpWebResponse)request.GetResponse();
        }

        public static string GetResponseString(HttpWebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
