/*
 * Defines the JSON envelope the platform exchanges: a header with metadata, a status and a
 * parameter dictionary, plus a body holding content of type T. The constructor fills in both
 * parts, so code can write header fields right away. Requests serialize the envelope into a single
 * string parameter, and responses are deserialized back into it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EmitMapper;

namespace Valtetro.RestLib
{
    public class WebProtocol<T>
    {
        public WebProtocol()
        {
            // Both parts are created here because their setters are private; Json.NET fills them
            // in place when it reads.
            headers  = new ProtocolHeaheer();
            body = new ProtocolBody<T>();
        }

        public ProtocolHeaheer headers { get; private set; }

        public ProtocolBody<T> body { get; private set; }

        internal String ConvertToString()
        {
            // Serializes every public member, including the paramters dictionary, with default
            // Json.NET settings.
            return JsonConvert.SerializeObject(this);
        }

        internal void ConvertFromString(String content)
        {
            var result = JsonConvert.DeserializeObject<WebProtocol<T>>(content);
            // The content is parsed into a new instance and then its members are copied onto this
            // one, so existing references to this object see the new values.
            var mapper = new ObjectMapperManager().GetMapper<WebProtocol<T>, WebProtocol<T>>();

            mapper.Map(result, this);
        }
    }

    public class ProtocolHeaheer
    {
        public String ID { get; set; }

        public String date { get; set; }

        public String bodyType { get; set; }

        public String encryptType { get; set; }

        public String action { get; set; }

        /// <summary>
        /// The value 1 means success in both directions: requests set it and AccessSccuessed checks
        /// it.
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// A field, not a property, that Json.NET still writes and reads as "paramters".
        /// </summary>
        public Dictionary<String, Object> paramters = 
            new Dictionary<string, Object>();
    }

    public class ProtocolBody<T>
    {
        public T content { get; set; }
    }
}
