/*
 * Posts a logout request carrying the given CASTGC ticket to the host named by the "host" app
 * setting, and writes either success or the platform's error text to the log.
 */
using System;
using Valtetro.RestLib;
using DorlaTo.Platform.Core.App;
using System.Configuration;
using Log = TeldaRia.Terminator.Common.Log;

namespace TeldaRia.Tool.Terminator
{
    class HttpHelper
    {
        internal static void LogOut(string castgc)
        {
            try
            {
                var client=new Valtetro.RestLib.WebClient(ConfigurationManager.AppSettings["host"]);
                var request=Valtetro.RestLib.WebRequest.Create("auth_logout","appRequest",RestSharp.Method.POST);
                request.AddWebParam("CASTGC", castgc);
                request.AddWebParam("CASPRIVACY", "");
                var response = client.Execute<System.Collections.Hashtable>(request);
                if (response.AccessSccuessed)
                {
                    Log.Logger.Info("服务器退出成功");
                }
                else
                {
                    Log.Logger.Info("服务器退出失败－" + response.PlatformError);
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or sending the request is logged and swallowed, so
                // the caller sees neither a result nor an error either way.
                Log.Logger.Error("发送LogOut请求期间发生异常:",ex);
            }
            }
    }
}
