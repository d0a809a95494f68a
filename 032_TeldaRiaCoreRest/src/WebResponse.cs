/*
 * Wraps a RestSharp response as a typed protocol reply. The constructor copies the raw response
 * onto this instance and parses the body twice: once as a JObject for path lookups, and once as a
 * WebProtocol<T> for typed access. The status checks, Entity and the property getters then read
 * those two results; on a transport error both stay null.
 */
using System;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EmitMapper;
using log4net;

namespace TeldaRia.Core.Rest
{
    /// <summary>
    /// Web响应表对象
    /// </summary>
    public class WebResponse<T> : RestResponse
    {
        /// <summary>
        /// The _json body
        /// </summary>
        JObject _jsonBody;
        private ILog _logger = LogManager.GetLogger(typeof(WebResponse<T>));
        /// <summary>
        /// 初始化一个协议对象
        /// </summary>
        /// <param name="response">The response.</param>
        public WebResponse(IRestResponse response)
        {
            // On a transport error only the message is logged and Protocol stays null, so
            // AccessSccuessed cannot report true.
            if (response.ResponseStatus == ResponseStatus.Error)
            {
                _logger.Debug("服务器错误:" + response.ErrorMessage);
            }
            else
            {
                ObjectMapperManager manager = new ObjectMapperManager();
                // EmitMapper copies matching members of the incoming response onto this instance,
                // making StatusCode, ResponseStatus and Content readable through the inherited
                // properties.
                IMapper<IRestResponse, WebResponse<T>> m = manager.GetMapper<IRestResponse, WebResponse<T>>();
                m.Map(response, this);
                try
                {
                    // The JObject is kept only for HTTP 200. For other codes _jsonBody stays null,
                    // and PlatformError falls back to the status string.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        this._jsonBody = JObject.Parse(response.Content);
                    }
                    // If JObject.Parse throws on non-JSON content, this line is skipped and
                    // Protocol stays null; the exception is only logged.
                    Protocol = response.GetProtocol<T>();
                }
                catch (Exception)
                {
                    _logger.Error("解析服务器返回内容错误:" + response.Content);
                }
            }

        }
        /// <summary>
        /// Gets the protocol.
        /// </summary>
        /// <value>The protocol.</value>
        public WebProtocol<T> Protocol { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [access successed].
        /// </summary>
        /// <value><c>true</c> if [access successed]; otherwise, <c>false</c>.</value>
        public bool AccessSccuessed
        {
            get
            {
                //这里要分两层情况
                //1）服务器响应错误 2)语言平台返回错误
                if (this.ResponseStatus == ResponseStatus.Completed &&
                    this.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Success needs a completed transfer, HTTP 200 and headers.status 1; a 200
                    // reply carrying status 0 gives false.
                    if (this.Protocol == null) return false;
                    return this.Protocol.headers.status == 1;
                }
                return false;
            }
        }



        /// <summary>
        /// Gets the platform error.
        /// </summary>
        /// <value>The platform error.</value>
        public string PlatformError
        {
            get
            {
                if (this.ResponseStatus == ResponseStatus.Completed &&
                    this.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    
                    // On a 200 reply the platform's message is read from body.content of the
                    // parsed JSON.
                    JToken contentToken = _jsonBody == null ? null : _jsonBody.SelectToken("body.content");
                    if (contentToken != null)
                    {
                        return contentToken.Value<string>();
                    }
                }
                // Otherwise the transport state is reported; for example, a 404 gives
                // ResponseStatus:Completed-StatusCode:NotFound followed by the server's
                // description.
                return string.Format("ResponseStatus:{0}-StatusCode:{1}-StatusDescription:{2}", this.ResponseStatus, this.StatusCode, this.StatusDescription);
            }
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <value>The entity.</value>
        public T Entity
        {
            get
            {
                return this.Protocol.body.content;
            }
        }

        /// <summary>
        /// Entities the objects.
        /// </summary>
        /// <returns></returns>
        public byte[] EntityObjects()
        {
            // Binary replies carry base64 text in body.content, which is decoded here into bytes;
            // any other bodyType returns null.
            if (this.Protocol.headers.bodyType == "binary")
            {
                return Convert.FromBase64String(this.Protocol.body.content.ToString());
            }
            return null;
        }



        /// <summary>
        /// 获取协议body中的属性
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="propName"></param>
        /// <returns></returns>
        public TValue GetPropertieFromBody<TValue>(string propName)
        {
            // The name is appended to a JSON path, so "id" reads body.content.id and a dotted name
            // such as "a.b" reaches nested members.
            return _jsonBody.SelectToken("body.content." + propName).Value<TValue>();
        }
        /// <summary>
        /// 获取协议header中的属性
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="propName"></param>
        /// <returns></returns>
        public TValue GetPropertyFromHeader<TValue>(string propName)
        {
            // Header values live under headers.paramters, the serialized name of the
            // ProtocolHeaheer dictionary field.
            return _jsonBody.SelectToken("headers.paramters." + propName).Value<TValue>();
        }
    }
}
