/*
 * Extension that deserializes a response body into a WebProtocol envelope, with BooleanConverter
 * handling long members.
 */
using Newtonsoft.Json;
using RestSharp;

namespace TeldaRia.Core.Rest
{
    /// <summary>
    /// IRestResponse扩展方法
    /// </summary>
    public static class IRestResponseExtenstion
    {
        /// <summary>
        /// Gets the protocol.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static WebProtocol<T> GetProtocol<T>(this IRestResponse response)
        {
            return JsonConvert.DeserializeObject<WebProtocol<T>>(response.Content, new JsonSerializerSettings()
            {
                Error = (sender, e) =>
                {
                    // Every deserialization error is marked handled, so a member that fails to
                    // convert is skipped instead of aborting the whole parse.
                    e.ErrorContext.Handled = true;
                },

                Converters = { new BooleanConverter() }
            });
        }

    }
}
