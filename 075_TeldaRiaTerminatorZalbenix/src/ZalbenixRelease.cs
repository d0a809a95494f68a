/*
 * Asks a remote classroom server to close one user's session, then logs the outcome. Release first
 * checks that there are exactly two non-empty arguments and that the first starts with "http",
 * saving them as host and user id. It then calls Zalbenix_Close, which posts userId to
 * "zalbenix_close" on that host and turns the ServerResult into one of three log messages.
 * Exceptions are logged, not rethrown.
 */
using System;
using System.ComponentModel.Composition;
using TeldaRia.Terminator.Common;
using TeldaRia.Terminator.Common.Log;
using TeldaRia.Terminator.Interface;
using TeldaRia.Terminator.Zalbenix.Model;
using Valtetro.RestLib;
using RestSharp;
using DorlaTo.Platform.Core.App;

namespace TeldaRia.Terminator.Zalbenix
{
    /// <summary>
    /// 互联课堂退出
    /// </summary>
    [Export("Zalbenix", typeof(IRelease))]
    public class ZalbenixRelease : IRelease
    {
        private string _host;
        private string _userId;
        #region 参数校验
        private bool ParametersValidated(string[] args, int validateLength)
        {
            if (args == null || args.Length != validateLength || args[0] == null || !args[0].StartsWith("http")) return false;
            for (var indexLoop = 0; indexLoop < args.Length; indexLoop++)
            {
                // Each argument is logged before its emptiness check, so the log shows every
                // argument up to and including the first empty one.
                Logger.Debug(string.Format("传入UClass.Tool.Terminator.exe 的参数{0}:{1}", indexLoop, args[indexLoop]));

                if (string.IsNullOrEmpty(args[indexLoop]))
                    return false;
            }
            return true;
        }

        internal bool IsClassRoomParametersValidated(string[] args)
        {
            var isValidated = ParametersValidated(args, 2);
            if (isValidated)
            {
                // The host and user id are only stored after validation passes, and Zalbenix_Close
                // relies on them being set.
                _host = args[0];
                _userId = args[1];
            }
            return isValidated;
        }
        #endregion 参数校验

        #region 互联课堂退出
        internal void Zalbenix_Close()
        {
            try
            {
                WebClient webClient = new WebClient(_host);
                WebRequest request = WebRequest.Create("zalbenix_close", "appRequest", Method.POST);
                request.AddWebParam("userId", this._userId);
                var jsonResult = webClient.Execute<ServerResult>(request);

                string result_str = null;
                // A failed access or a missing entity gives the generic failure message. Otherwise
                // the server's result flag picks success or failure, and msg and data are not
                // read.
                if (jsonResult.AccessSccuessed && jsonResult.Entity != null)
                {
                    result_str = jsonResult.Entity.result
                                   ? string.Format("服务器返回用户{0}成功退出互联课堂.", this._userId)
                                   : string.Format("服务器返回用户{0}退出互联课堂失败.", this._userId);
                }
                else
                {
                    result_str = string.Format("用户{0}互联课堂退出失败.", this._userId);
                }
                Logger.Info(result_str);
            }
            catch (Exception ex)
            {
                // Failures inside the request are logged here, so the catch in Release only sees
                // exceptions that escape this handler.
                Logger.Error(string.Format("用户{0}发送互联课堂退出请求期间发生异常:", this._userId), ex);
            }
        }

        #endregion
        /// <summary>
        /// Entry point for the MEF export "Zalbenix". Bad or missing arguments end it silently, with
        /// nothing logged and no request sent.
        /// </summary>
        public void Release(string[] args)
        {
            if (!IsClassRoomParametersValidated(args)) return;
            try
            {
                Zalbenix_Close();
            }
            catch (Exception ex)
            {
                Logger.Error("【关闭互联课堂时异常.】", ex);
            }
        }
    }
}
