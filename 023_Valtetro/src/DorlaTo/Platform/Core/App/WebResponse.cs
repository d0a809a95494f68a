/*
 * Wraps a RestSharp response and adds the platform's envelope on top of it. The constructor copies
 * the raw response fields into this object, parses the content twice (once into a JObject for path
 * lookups, once into a typed WebProtocol<T>) and logs failures instead of throwing. Callers are
 * expected to check AccessSccuessed before they read Entity, and to use PlatformError for a
 * message when it is false.
 */
using System;
using System.Net;
using log4net;
using RestSharp;
using Valtetro.RestLib;
using EmitMapper;
using Newtonsoft.Json.Linq;

namespace DorlaTo.Platform.Core.App {
    /// <summary>
    /// Holds both the raw HTTP fields inherited from RestResponse and the parsed protocol, so one
    /// object answers transport and platform questions.
    /// </summary>
    public class WebResponse<T> : RestResponse {

        /// <summary>
        /// This is only set when the HTTP status was 200 and parsing succeeded; otherwise it stays
        /// null.
        /// </summary>
        private JObject _jsonBody;
        private ILog _logger = LogManager.GetLogger(typeof(WebResponse<T>));
        public WebResponse(IRestResponse response) {
            // On a transport error nothing is copied, so every inherited field keeps its default
            // and Protocol stays null, which makes AccessSccuessed false.
            if (response.ResponseStatus == ResponseStatus.Error) {
                _logger.Debug("服务器错误:" + response.ErrorMessage);
                return;
            }
            // Copies the matching public members of the raw response into this instance, such as
            // status, headers and content.
            var mapper = new ObjectMapperManager().GetMapper<IRestResponse, WebResponse<T>>();
            mapper.Map(response, this);
            try {
                if (response.StatusCode == HttpStatusCode.OK) {
                    // Parsing happens before the protocol is read, so malformed JSON throws here
                    // and Protocol is then never assigned.
                    _jsonBody = JObject.Parse(response.Content);
                } 
                // Runs for any HTTP status, so a non-200 body that happens to be valid JSON still
                // gets a protocol.
                Protocol = response.GetProtocol<T>();
            } catch (Exception) {
                _logger.Error("解析服务器返回内容错误:" + response.Content);
            }
        }

        /// <summary>
        /// 解释返回结果是否成功
        /// 1、请求成功
        /// 2、服务器是否返回成功
        /// </summary>
        public Boolean AccessSccuessed {
            get {
                if (ResponseStatus == ResponseStatus.Completed && StatusCode == HttpStatusCode.OK) 
                {
                    if (Protocol == null) {
                        return false;
                    }
                    // Success needs all three: the request completed, HTTP was 200, and the
                    // envelope header reports status 1.
                    return Protocol.headers.status == 1;
                }
                return false;
            }
        }

        /// <summary>
        /// 当服务器返回不正确的时候，从json对象中把消息取出来，所有错误内容都是从该处取的
        /// </summary>
        public string PlatformError {
            get {
                if(ResponseStatus == ResponseStatus.Completed && StatusCode == HttpStatusCode.OK)
                {
                    // Reads body.content as a string. For example, a body of
                    // {"body":{"content":"denied"}} yields "denied".
                    JToken contentToken = _jsonBody == null ? null : _jsonBody.SelectToken("body.content");
                    if (contentToken != null)
                        return contentToken.Value<string>();
                }
                
                // Fallback text, for example
                // "ResponseStatus:Completed-StatusCode:NotFound-StatusDescription:Not Found".
                return String.Format("ResponseStatus:{0}-StatusCode:{1}-StatusDescription:{2}", ResponseStatus, StatusCode, StatusDescription);
            }
        }

        /// <summary>
        /// 服务器返回正确的时候，从协议对像中读取对象实体
        /// 在不能确定对象的类型的时候，可以用该方法取到一个json格式化对象，在把json格式的实体化成对应的对象
        /// </summary>
        public T Entity {
            get {
                // Needs Protocol to be non-null; check AccessSccuessed first.
                return Protocol.body.content;
            }
        }

        /// <summary>
        /// 仅仅用于下载文件时，取得的字节流，目前只用与图片下载，如果需要下载其他文件请根据业务加业务逻辑
        /// 一般不要使用该方法
        /// </summary>
        public Byte[] EntityObjects() {
            // Only when the header declares bodyType "binary" is the content's string form decoded
            // from Base64; any other body type gives null.
            if (Protocol.headers.bodyType == "binary") {
                return Convert.FromBase64String(Protocol.body.content.ToString());
            }
            return null;
        }

        public WebProtocol<T> Protocol { get; private set; }

        //以下两个方法不建议使用，原因对象的封装考虑不足，随意指定了对象名称，几乎没有过支撑性
        /// <summary>
        /// 从服务器返回的内容中读取ContentBody值
        /// </summary>
        /// <param name="propName">要读取的对象名称</param>
        public TValue GetPropertieFromBody<TValue>(String propName) {
            // The name is appended to a JSON path, so "title" looks up body.content.title. This
            // needs _jsonBody, which exists only after a parsed 200 response.
            return _jsonBody.SelectToken("body.content." + propName).Value<TValue>();
        }

        /// <summary>
        /// 从服务器返回的内容中读取headerparamter值
        /// </summary>
        /// <param name="propName">要读取的对象名称</param>
        public TValue GetPropertyFromHeader<TValue>(String propName) {
            // Reads the same way from headers.paramters, for example "homeworkId" looks up
            // headers.paramters.homeworkId.
            return _jsonBody.SelectToken("headers.paramters." + propName).Value<TValue>();
        }
    }
}
