/*
 * Lazily creates one shared instance, which composes an IPC client from the Communication.Impl
 * assembly and connects it to the routing service's endpoint. RunAsAdministrator serializes a
 * launch request, turns it into single-quoted JSON, Base64-encodes it and sends it through that
 * client, returning the reply text.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using Communication.Interface.Ipc;
using Newtonsoft.Json;

namespace TeldaRia.Core.Common.UAC
{
   public class AdministratorRoutingService
    {
        private static AdministratorRoutingService _instance;
        private static readonly byte[] SyncRoot = new byte[1];

        [Import(typeof(IIpcClient))]
        private Lazy<IIpcClient> _ipcClient; 

        public static AdministratorRoutingService Instance
        {
            get
            {
                // Double-checked creation: the unlocked read returns an existing instance quickly,
                // and the ?? inside the lock keeps two racing threads from both constructing one.
                if (_instance != null)
                {
                    return _instance;
                }
                lock (SyncRoot)
                {
                    return _instance ?? (_instance = new AdministratorRoutingService());
                }
            }
        }

        

        public AdministratorRoutingService()
        {
            // Composition or connection failures are only logged, so construction still completes
            // and the instance is still cached.
            try
            {
                var catalog = new AssemblyCatalog(Assembly.Load("Communication.Impl"));
                var container = new CompositionContainer(catalog);
                container.ComposeParts(this);
                Connect();
            }
            catch (Exception ex)
            {
                Logger.Log.Error("TeldaRia.Core.Common.UAC.AdministratorRoutingService加载Communication.Impl并尝试连接远程服务时异常.",ex);
                
            }
        }

        private void Connect()
        {
            // Connects once, during construction, to the AsAdministratorRoutingService endpoint;
            // RunAsAdministrator later sends over this connection.
            _ipcClient.Value.Connect("AsAdministratorRoutingService", "AsAdministratorRoutingServiceModule", "AsAdministratorRoutingServicePort");
        }

        /// <summary>
        /// 使目标程序在高权限下运行
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public string RunAsAdministrator(RoutingServiceParameter parameter)
        {
            var jsonStr = JsonConvert.SerializeObject(parameter, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
            // Quotes inside values are escaped as \u0022 and \u0027, so every remaining double quote
            // becomes a single quote, e.g.
            // {"FileFullName":"a.exe"} becomes {'FileFullName':'a.exe'}, before Base64.
            jsonStr = jsonStr.Replace('"', '\'');
            var base64Str = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(jsonStr));
            // The reply from Send is returned unchanged to the caller.
            return _ipcClient.Value.Send(base64Str);
        }

    }
}
