/*
 * Asks the update server for a product's update package. GetUpdateInfo puts the version, product
 * type and project type into a parameter map, and GetWebClientResult posts them to the configured
 * service URL along with a fixed product mark. It returns the response body as the requested type.
 * Any failure gives back the type's default instead of an exception.
 */
namespace CheckUpdate.Core
{
    using CheckUpdate.ICore;
    using CheckUpdate.Model;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Teacher.DorlaTo.Updater;
    using Teacher.DorlaTo.Updater.Service;
    using TeldaRia.Core.Rest;

    public class Network : INetwork
    {
        public CheckUpdateResult GetUpdateInfo(string version, string productType, string projectType)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("version", version);
            parameters.Add("productType", productType);
            parameters.Add("projectType", projectType);
            // "getUpdatePackInfo" is the interface ID sent to the server, and the reply is turned
            // into a CheckUpdateResult, which is null if the call fails.
            return this.GetWebClientResult<CheckUpdateResult>("getUpdatePackInfo", parameters);
        }

        /// <summary>
        /// Each map key becomes one request parameter, so the key names must match what the named
        /// interface expects.
        /// </summary>
        private T GetWebClientResult<T>(string interfaceID, Dictionary<string, object> parameters)
        {
            try
            {
                WebClient client = new WebClient(ConfigService.Instance.Url);
                WebRequest request = WebRequest.Create(interfaceID, "appRequest", RestSharp.Method.POST);
                // The product mark goes in before the caller's parameters and is sent on every
                // request made through this method.
                request.AddWebParam("produceMark", "MB1025");
                foreach (KeyValuePair<string, object> kvp in parameters)
                {
                    request.AddWebParam(kvp.Key, kvp.Value);
                }
                WebResponse<T> response = client.Execute<T>(request);
                return response.Entity;
            }
            catch (Exception)
            {
                // Any exception, from a network error to a bad response, ends up here, so callers
                // get null for reference types and cannot tell a failure from an empty answer.
                return default(T);
            }
        }


        /// <summary>
        /// This builds a client without the service URL from ConfigService that GetWebClientResult
        /// passes in.
        /// </summary>
        private WebClient NewWebClient()
        {
            return new TeldaRia.Core.Rest.WebClient();
        }
    }
}
