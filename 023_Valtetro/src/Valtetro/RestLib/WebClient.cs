/*
 * RestSharp client for the platform's service calls. A platform call sends a WebRequest: the
 * client adds its serviceId and its JSON-serialized protocol as request parameters, applies the
 * shared proxy, runs the call and wraps the result in a WebResponse<T>. All instances share one
 * static cookie container and static URIs. SetCookieDomain must therefore run before the
 * parameterless constructor, which seeds cookies for ValtetroUri. Setting up certificate
 * validation replaces a process-wide ServicePointManager callback, so it affects every HTTPS
 * connection in the application, not just this client.
 */
using System;
using System.Linq;
using System.Text;
using RestSharp;
using log4net;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Unity;
using DorlaTo.Platform.Core.App;

namespace Valtetro.RestLib
{
    public class WebClient : RestClient
    {
        /// <summary>
        /// One container for the whole process; it is created once in the static constructor and
        /// shared by every client that uses the parameterless constructor.
        /// </summary>
        public static CookieContainer Cookies;
        /// <summary>
        /// Copied onto each client just before a request is sent, never at construction.
        /// </summary>
        public static IWebProxy WebProxy;

        static WebClient()
        {
            Cookies = new System.Net.CookieContainer();
        }
        private ILog _logger = LogManager.GetLogger(typeof(WebClient));

        [InjectionConstructor]
        public WebClient()
        {
            // SetCookieContiner uses ValtetroUri, so SetCookieDomain must be called before this
            // constructor runs.
            ServerCertificateValidation();
            SetCookieContiner();
        }

        

        /// <summary>
        /// This overload skips the shared cookie container and seeds no cookies; it only sets the
        /// base URL and certificate validation.
        /// </summary>
        public WebClient(String baseUrl)
            : base(baseUrl)
        {
            ServerCertificateValidation();
        }
        private void ServerCertificateValidation()
        {
            // Accepts a server certificate only when there are no SSL policy errors, and each new
            // client assigns the callback again.
            ServicePointManager.ServerCertificateValidationCallback = 
                delegate(Object sender1, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };
        }
        /// <summary>
        /// Order matters: the service parameters are added before the request is logged and sent,
        /// so the send includes serviceId and param.
        /// </summary>
        public WebResponse<T> Execute<T>(WebRequest request)
        {
            GenerateRequestParamter(request);
            PrintRequest(request);
            SetLastSendTime();
            SetProxy();
            // Always returns a wrapper; a transport failure shows up as AccessSccuessed being
            // false, not as an exception.
            WebResponse<T> response = new WebResponse<T>(base.Execute(request));
            NetworkIsConnection(response);
            return response;
        }
        /// <summary>
        /// Plain requests go out as built, with no serviceId or param added.
        /// </summary>
        public override IRestResponse Execute(IRestRequest request)
        {
            PrintRequest(request);
            SetLastSendTime();
            SetProxy();
            IRestResponse response = base.Execute(request);
            NetworkIsConnection(response);
            return response;
        }

        private void SetLastSendTime()
        {
        }

        private void NetworkIsConnection(IRestResponse response)
        {
        }

        /// <summary>
        /// Adds the same service parameters as the synchronous call, but the callback receives the
        /// raw IRestResponse, not a WebResponse&lt;T&gt;.
        /// </summary>
        public RestRequestAsyncHandle ExecuteAsync<T>(WebRequest request, Action<IRestResponse, RestRequestAsyncHandle> callback)
        {
            GenerateRequestParamter(request);
            PrintRequest(request);
            SetProxy();
            return base.ExecuteAsync(request, callback);
        }

        private void PrintRequest(IRestRequest request)
        {
        }

        /// <summary>
        /// Builds a query-style string such as "a=1&amp;b=2" from the request parameters in their
        /// order.
        /// </summary>
        private String EncodeParameters(IRestRequest request)
        {
            var retval = new StringBuilder();

            foreach (Parameter parameter in request.Parameters)
            {
                if (retval.Length > 1)
                    retval.Append("&");

                retval.AppendFormat("{0}={1}", parameter.Name, parameter.Value.ToString());
            }

            return retval.ToString();
        }

        private void GenerateRequestParamter(WebRequest request)
        {
            // Adds serviceId and the whole protocol, serialized to JSON, as two ordinary request
            // parameters.
            request.AddParameter("serviceId", request.ServiceId);
            request.AddParameter("param", request.Protocol.ConvertToString());
        }

        private void SetProxy()
        {
            // A null proxy leaves whatever proxy the client already had.
            if (WebProxy != null)
            {
                Proxy = WebProxy;
            }
        }

        public String LimitLogLength(String value)
        {
            // For example, a 1500-character value becomes its first 1000 characters plus "...",
            // 1003 in all; shorter values are returned unchanged.
            if (value.Length > 1000)
            {
                return value.Substring(0, 1000) + "...";
            }
            return value;
        }

        /// <summary>
        /// 设置AppCookie相当与全局Cookie，在WebApp类中进行设置
        /// </summary>
        /// <param name="uri">要设置的ＵＲＩ</param>
        /// <param name="name">名称</param>
        /// <param name="value">值</param>
        /// <param name="path">UIR下的路径，默认值为：/</param>
        public void SetCookie(Uri uri, String name, String value, String path = "/")
        {
            //如果存在该cookie 则直接更新，否则去完成domain项及path项、创建、更新cookie
            var cookies = CookieContainer.GetCookies(uri);

            var cookie = cookies[name];

            if (cookie == null)
            {
                cookie = new Cookie();
                cookie.Name = name;
                cookie.Value = value;
                // The leading dot scopes the cookie to the host and its subdomains, for example
                // ".example.org".
                cookie.Domain = "." + uri.Host;
                cookie.Path = path;
                Cookies.Add(uri, cookie);
            }
            else
            {
                // Updating an existing cookie changes it in place, so no new entry is added.
                cookie.Value = value;
                cookie.Domain = "." + uri.Host;
                cookie.Path = path;
            }  
        }

        public static void SetCookieDomain(string valtetroUrl)
        {
            // Throws UriFormatException if the string is not an absolute URI.
            ValtetroUri = new Uri(valtetroUrl);
        }

        /// <summary>
        /// 为RestClient设置Cookie容器
        /// </summary>
        private void SetCookieContiner()
        {
            // The container is assigned before seeding, so the three cookies below land in the
            // shared store every client sends.
            CookieContainer = Cookies;
            SetCookie(ValtetroUri, "userType", "student");
            SetCookie(ValtetroUri, "client_agent", "window");
            SetCookie(ValtetroUri, "viewSize", "big");
        }

        /// <summary>
        /// 获得CAS中的Cookie值
        /// </summary>
        /// <param name="cookieName"></param>
        public static String GetCasCook(String cookieName)
        {
            // Needs CasUri to be set; returns null when no cookie with that name exists for it.
            var cookie = Cookies.GetCookies(CasUri)[cookieName];

            if (cookie == null) 
                return null;
            else
            {
                return cookie.Value;
            }
        }

        /// <summary>
        /// The static endpoints below are shared by every client and are set by callers.
        /// </summary>
        public static Uri ValtetroUri { get; set; }
        public static Uri CasUri { get; set; }

        public static Uri ResPlatformUri { get; set; }

        public static Uri ResPlatformCasUri { get; set; }
    }
}
