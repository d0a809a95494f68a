using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EmitMapper;

namespace TeldaRia.Core.Rest
{
    /// <summary>
    /// Web协议
    /// </summary>
    public class WebProtocol<T>
    {
        /// <summary>
        /// 初始化Web协议
        /// </summary>
        public WebProtocol()
        {
            // Both parts are created up front, so headers and body are never null on a new
            // instance.
            headers = new ProtocolHeaheer();
            body = new ProtocolBody<T>();
        }

        /// <summary>
        /// 协议头
        /// </summary>
        /// <value>The headers.</value>
        public ProtocolHeaheer headers { get; private set; }

        /// <summary>
        /// 协议体
        /// </summary>
        /// <value>The body.</value>
        public ProtocolBody<T> body { get; private set; }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns></returns>
        internal string ConvertToString()
        {
            // The whole envelope, headers and body together, is serialized as a single JSON string
            // and sent in the "param" field.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Converts the specified content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns></returns>
        internal void ConvertFromString(string content)
        {
            // JSON.NET cannot fill this instance directly because its setters are private. A fresh
            // object is parsed instead, and EmitMapper copies its members onto this.
            var obj1=JsonConvert.DeserializeObject<WebProtocol<T>>(content);
            
            ObjectMapperManager manager = new ObjectMapperManager();
            IMapper<WebProtocol<T>, WebProtocol<T>> m = manager.GetMapper<WebProtocol<T>, WebProtocol<T>>();
            //这里一做赋值操作
            m.Map(obj1, this);
        }
    }


    /// <summary>
    /// 协议头
    /// </summary>
    public class ProtocolHeaheer
    {
        /// <summary>
        /// 编号
        /// </summary>
        /// <value>The ID.</value>
        public string ID{ get; set; }

        /// <summary>
        /// 消息传送日期
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// Body部分内容类型（如：XML）
        /// </summary>
        public string bodyType { get; set; }

        /// <summary>
        /// Body部分内容加密类型（如：AES）
        /// </summary>
        public string encryptType { get; set; }

        /// <summary>
        /// 请求方法
        /// </summary>
        /// <value>The action.</value>
        public string action { get; set; }

        /// <summary>
        /// 状态码，0表示错误，1表示正确
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 参数封装结构
        /// </summary>
        public Dictionary<string, object> paramters = new Dictionary<string, object>();
    }

    /// <summary>
    /// 协议体
    /// </summary>
    public class ProtocolBody<T>
    {
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        public T content { get; set; }
    }
}
