/*
 * Builds requests for platform service calls. Create is the only way in. It sets up a
 * WebProtocol<String> envelope with default header values and stores the service ID, and callers
 * then add parameters that travel inside the envelope header. WebClient later adds serviceId and
 * the serialized envelope as request parameters at send time.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using log4net;

namespace Valtetro.RestLib
{
    public class WebRequest : RestRequest
    {
        /// <summary>
        /// 接口ＩＤ
        /// </summary>
        public String ServiceId { get; set; }

        private ILog _logger = LogManager.GetLogger(typeof(WebRequest));

        /// <summary>
        /// The constructors are private, so requests come only from Create, which always builds the
        /// envelope.
        /// </summary>
        WebRequest()
        {
        }
        
        WebRequest(String serviceId, String resource, Method method)
            : base(resource, method)
        {
            GenerateReqeustProtocol();
            ServiceId = serviceId;
        }

        /// <summary>
        /// Defaults to POST with an empty resource, so the client's base URL is used as is.
        /// </summary>
        public static WebRequest Create(String serviceId, String resource = "", Method method = Method.POST)
        {
            return new WebRequest(serviceId, resource, method);
        }

        /// <summary>
        /// 不调用服务接口的普通请求可以调用该方法
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="method"></param>
        public static RestRequest CreateRestRequest(String resource , Method method = Method.POST)
        {
            return new RestRequest(resource, method);
        }

        public void GenerateReqeustProtocol()
        {
            Protocol = new WebProtocol<String>();
            // The date uses the current culture's format, so its text varies between machines.
            Protocol.headers.date = DateTime.Now.ToString();
            Protocol.headers.bodyType = "string";
            Protocol.headers.action = "post";
            // Status 1 on outgoing requests matches the value the response check treats as
            // success.
            Protocol.headers.status = 1;
        }

        public void AddWebParam(String key, Object value)
        {
            // A null value is skipped silently, so the key is left absent instead of holding null.
            if (value == null) 
            {
                return;
            }
            // Dictionary.Add throws ArgumentException if the key is already present; call
            // RemoveParam first to replace a value.
            Protocol.headers.paramters.Add(key, value);
        }

        public object GetWebParam(String key)
        {
            // Throws KeyNotFoundException for an unknown key, including one whose add was skipped
            // because its value was null.
            return Protocol.headers.paramters[key];
        }

        public void RemoveParam(String key) 
        {
            // Removing a key that is absent does nothing.
            Protocol.headers.paramters.Remove(key);
        }

        public String BodyType
        {
            // These read and write the envelope header directly; "binary" is the value WebResponse
            // uses to decode Base64 content.
            get { return Protocol.headers.bodyType; }
            set { Protocol.headers.bodyType = value; }
        }

        

        public WebProtocol<String> Protocol { get; private set; }
    }
}
