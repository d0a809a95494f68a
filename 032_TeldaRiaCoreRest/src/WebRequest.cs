using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using log4net;

namespace TeldaRia.Core.Rest
{
    /// <summary>
    /// 请求
    /// </summary>
    public class WebRequest : RestRequest
    {
        /// <summary>
        /// ServiceId
        /// </summary>
        /// <value>The service id.</value>
        public string ServiceId { get; set; }
        private ILog _logger = LogManager.GetLogger(typeof(WebRequest));
        #region 构造函数
        /// <summary>
        /// Prevents a default instance of the <see cref="WebRequest" /> class from being created.
        /// </summary>
        private WebRequest():base()
        {

        }
        /// <summary>
        /// Prevents a default instance of the <see cref="WebRequest" /> class from being created.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="resource">The resource.</param>
        /// <param name="method">The method.</param>
        private WebRequest(string serviceId, string resource, Method method):base(resource, method)
        {
            // The protocol is built before ServiceId is set. GenerateReqeustProtocol is public,
            // and calling it again replaces all headers and parameters that were added.
            GenerateReqeustProtocol();
            this.ServiceId = serviceId;
        }
        /// <summary>
        /// Creates the specified service id.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="resource">The uri</param>
        /// <param name="method">The method.</param>
        /// <returns></returns>
        public static WebRequest Create(string serviceId, string resource = "appRequest",  Method method = Method.POST)
        {
            // When no resource or method is given, the request is a POST to "appRequest".
            return new WebRequest(serviceId, resource, method);
        }
        /// <summary>
        /// 简单Rest请求，不Json对象化
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static RestRequest CreateRestRequest(string resource, Method method = Method.POST)
        {
            return new RestRequest(resource, method);
        }
        #endregion

        /// <summary>
        /// 生成请求协议对象
        /// </summary>
        public void GenerateReqeustProtocol()
        {
            Protocol = new WebProtocol<string>();
            // The date is written with the local culture's format when the request is created, not
            // when it is sent.
            Protocol.headers.date = DateTime.Now.ToString();
            Protocol.headers.bodyType = "string";
            Protocol.headers.action = "post";
            Protocol.headers.status = 1;
        }

        /// <summary>
        /// 添加请求参数
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void AddWebParam(string key, object value)
        {
            if (value == null)
            {
                return;
            }
            // Null values are skipped silently. Adding the same key twice throws, because
            // Dictionary.Add rejects duplicates.
            Protocol.headers.paramters.Add(key, value);
        }

        /// <summary>
        /// Gets the web param.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public object GetWebParam(string key)
        {
            // A missing key throws KeyNotFoundException rather than returning null.
            return Protocol.headers.paramters[key];
        }

        /// <summary>
        /// 移除参数
        /// </summary>
        /// <param name="key">The key.</param>
        public void RemoveParam(string key)
        {
            Protocol.headers.paramters.Remove(key);
        }

        /// <summary>
        /// Body部分内容类型
        /// </summary>
        /// <value>The body type.</value>
        public string BodyType
        {
            get
            {
                return Protocol.headers.bodyType;
            }
            set
            {
                Protocol.headers.bodyType = value;
            }
        }

        /// <summary>
        /// 协议对象
        /// </summary>
        /// <value>The protocol.</value>
        public WebProtocol<string> Protocol { get; private set; }
    }
}
