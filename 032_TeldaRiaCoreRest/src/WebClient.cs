using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using RestSharp;
using TeldaRia.Core.Common.AppConfig;
using log4net;

namespace TeldaRia.Core.Rest
{
    /// <summary>
    /// Web访问帮助类
    /// </summary>
    public class WebClient : RestClient
    {
       
        private ILog _logger = LogManager.GetLogger(typeof(WebClient));

        /// <summary>
        /// 服务器响应节点
        /// </summary>
        /// <value>The host string.</value>
        private static string HostString { get { return AppSettingManager.Instance.Host; } }

        /// <summary>
        /// Runs once per process, before any instance exists. ValtetroUri must be set before
        /// SetCookieDomain, because the cookies are keyed to it. The certificate callback applies
        /// to every ServicePointManager connection in the process, not only this client.
        /// </summary>
        static WebClient()
        {
            ValtetroUri = new Uri(HostString);
            Cookies = new CookieContainer();
            SetCookieDomain();
            ServerCertificateValidation();
        }

        /// <summary>
        /// 服务端证书认证
        /// </summary>
        private static void ServerCertificateValidation()
        {
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((sender1, certificate, chain, sslPolicyErrors) =>
            {
                // A certificate is accepted only when SslPolicyErrors reports no error at all.
                return sslPolicyErrors == SslPolicyErrors.None;
            });
        }



        /// <summary>
        /// 初始化Web客户端
        /// </summary>
        public WebClient() : base()
        {
            // The shared container is attached before BaseUrl is set, so every client sends the
            // same session cookies.
            SetCookieContiner();
            base.BaseUrl = new Uri(HostString);
        }



        /// <summary>
        /// 初始化Web客户端
        /// </summary>
        /// <param name="baseUrl">web站点的默认url</param>
        public WebClient(string baseUrl) : base(baseUrl)
        {
            SetCookieContiner();
        }

        
        /// <summary>
        /// 执行请求
        /// </summary>
        /// <typeparam name="T">返回参数类型</typeparam>
        /// <param name="request">请求内容</param>
        /// <returns></returns>
        public WebResponse<T> Execute<T>(WebRequest request)
        {
            // The serviceId and param fields are added here on each call. Executing the same
            // WebRequest twice adds them a second time.
            GenerateRequestParamter(request);
            PrintRequest(request);
            SetLastSendTime();
            SetProxy();
            // The proxy is copied onto this client just before sending. Clearing WebProxy later
            // does not remove a proxy that was already applied.
            var response = new WebResponse<T>(base.Execute(request));
            NetworkIsConnection(response);
            return response;
            
        }
        /// <summary>
        /// Executes the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public override IRestResponse Execute(IRestRequest request)
        {
            PrintRequest(request);
            SetLastSendTime();
            SetProxy();
            var response = base.Execute(request);
            NetworkIsConnection(response);
            return response;
        }

        private void SetLastSendTime()
        {
        }

        private void NetworkIsConnection(IRestResponse response)
        {
            // Content is assumed non-null, since LimitLogLength reads value.Length.
            _logger.Debug("服务器返回的内容:" + LimitLogLength(response.Content));
        }


        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request">The request.</param>
        /// <param name="callback">The callback.</param>
        /// <returns></returns>
        public RestRequestAsyncHandle ExecuteAsync<T>(WebRequest request, Action<IRestResponse,RestRequestAsyncHandle> callback)
        {
            GenerateRequestParamter(request);
            PrintRequest(request);
            SetProxy();
            return base.ExecuteAsync(request, callback);
        }


        private void PrintRequest(IRestRequest request)
        {
            _logger.DebugFormat("{2}发送请求:{0}?{1}", BuildUri(request).ToString(), EncodeParameters(request), WebProxy == null ? "" : "使用代理");
        }

        private string EncodeParameters(IRestRequest request)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var lParameter in request.Parameters)
            {
                // The check is Length > 1, not > 0. If the first pair renders as a single
                // character, such as a blank name and value giving "=", the second pair gets no
                // separator.
                if (sb.Length > 1)
                    sb.Append("&");
                // A parameter whose Value is null throws here, which stops the request before it
                // is sent.
                sb.AppendFormat("{0}={1}", lParameter.Name, lParameter.Value.ToString());
            }
            return sb.ToString();
        }

        #region 请求内容字段封装
        /// <summary>
        /// 生成请求参数
        /// </summary>
        /// <param name="request">The request.</param>
        private void GenerateRequestParamter(WebRequest request)
        {
            request.AddParameter("serviceId", request.ServiceId);
            request.AddParameter("param", request.Protocol.ConvertToString());
        }

        /// <summary>
        /// Sets the proxy.
        /// </summary>
        private void SetProxy()
        {
            if (WebProxy != null)
            {
                this.Proxy = WebProxy;
            }
        }
        #endregion
        /// <summary>
        /// 限制日志长度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string LimitLogLength(string value)
        {
            // Example: a 1500-character reply is logged as its first 1000 characters followed by
            // "...".
            if(value.Length > 1000)
            {
                return value.Substring(0, 1000) + "...";
            }
            else
            {
                return value;
            }
        }


        /// <summary>
        /// The cookies
        /// </summary>
        public static CookieContainer Cookies;
        /// <summary>
        /// Sets the cookie.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="path">The path.</param>
        public static void SetCookie(Uri uri,string name, string value, string path = "/")
        {
            var cookie = Cookies.GetCookies(uri)[name];
            if (cookie == null)
            {
                cookie = new Cookie();
                cookie.Name = name;
                cookie.Value = value;
                // The leading dot scopes the cookie to the host and its subdomains. An existing
                // cookie is updated in place rather than added again.
                cookie.Domain = "." + uri.Host;
                cookie.Path = path;
                Cookies.Add(uri, cookie);
            }
            else
            {
                cookie.Value = value;
                cookie.Domain = "." + uri.Host;
                cookie.Path = path;
            }
        }

        /// <summary>
        /// 设置服务端parameters
        /// </summary>
        public static void SetCookieDomain()
        {
            SetCookie(ValtetroUri, "userType", "teacher");
            SetCookie(ValtetroUri, "client_agent", "window");
            SetCookie(ValtetroUri, "viewSize", "big");
        }

        /// <summary>
        /// 设置服务端域名
        /// </summary>
        public static void SetCookieDomain(string valtetroUrl)
        {
            // Only the URI changes here. Cookies already stored stay under the old host until
            // SetCookie is called for the new one.
            ValtetroUri = new Uri(valtetroUrl);
        }

       /// <summary>
        /// Sets the cookie domain.
        /// </summary>
        private void SetCookieContiner()
        {
            // Re-sets the three client cookies on every construction, so their values stay fixed
            // even if the server changes them.
            base.CookieContainer = Cookies;
            SetCookie(ValtetroUri, "userType", "teacher");
            SetCookie(ValtetroUri, "client_agent", "window");
            SetCookie(ValtetroUri, "viewSize", "big");

        }

        /// <summary>
        /// 获取网站的Cas Cookie
        /// </summary>
        /// <param name="cookieName">The cookie name.</param>
        /// <returns></returns>
        public static string GetCasCook(string cookieName)
        {
            // Returns null when the cookie is absent for ValtetroUri; cookies stored under other
            // hosts are not searched.
            var cookie = Cookies.GetCookies(ValtetroUri)[cookieName];
            if (cookie == null)
                return null;
            return cookie.Value;
        }
        /// <summary>
        /// WebProxy
        /// </summary>
        public static IWebProxy WebProxy;

        /// <summary>
        /// Web域名
        /// </summary>
        /// <value>The valtetro URI.</value>
        public static Uri ValtetroUri { get; set; }
        /// <summary>
        /// 认证域名
        /// </summary>
        /// <value>The cas URI.</value>
        public static Uri CasUri { get; set; }

        /// <summary>
        /// 资源平台域名
        /// </summary>
        /// <value>The res platform URI.</value>
        public static Uri ResPlatformUri { get; set; }

        /// <summary>
        /// 资源平台认证域名
        /// </summary>
        /// <value>The res platform cas URI.</value>
        public static Uri ResPlatformCasUri { get; set; }
    }
}
