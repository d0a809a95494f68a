/*
 * Ends a session in three steps: Release first runs ProcessKiller.Kill and ignores any exception
 * it throws, then validates the arguments and stores them, sends a logout request, and finally
 * passes the host and user id to another IRelease imported under "Zalbenix". The three fields are
 * filled only by IsV4ParametersValidated, so LogOut depends on it having succeeded first. If
 * validation fails, Release returns without logging out or delegating.
 */
using System;
using System.Collections;
using System.ComponentModel.Composition;
using Valtetro.RestLib;
using RestSharp;
using TeldaRia.Terminator.Common;
using TeldaRia.Terminator.Common.Log;
using TeldaRia.Terminator.Interface;

namespace TeldaRia.Terminator.V4Teacher
{
    [Export("V4Teacher", typeof(IRelease))]
    public class V4TeacherRelease : IRelease
    {
        private string _host;
        private string _castgcString;
        private string _userId;

        internal  void LogOut()
        {
            try
            {
                var client = new WebClient(_host);
                var request = WebRequest.Create("auth_logout", "appRequest", Method.POST);
                // The CASTGC value is the second argument stored during validation.
                request.AddWebParam("CASTGC", _castgcString);
                request.AddWebParam("CASPRIVACY", "");
                var response = client.Execute<Hashtable>(request);
                if (response.AccessSccuessed) { Logger.Info("服务器退出成功"); }
                else { Logger.Info("服务器退出失败－" + response.PlatformError); }
            }
            catch (Exception ex)
            {
                Logger.Error("发送LogOut请求期间发生异常:", ex);
            }
        }

        private bool ParametersValidated(string[] args, int validateLength)
        {
            if (args == null || args.Length != validateLength || !args[0].StartsWith("http"))
            {
                return false;
            }

            for (var i = 0; i < args.Length; i++)
            {
                // Index 1 is masked because it holds the CASTGC token; arguments are logged one by
                // one until the first empty one.
                Logger.Debug(string.Format("传入UClass.Tool.Terminator.exe 的参数{0}:{1}", i, i == 1 ? "******" : args[i]));
                if (string.IsNullOrEmpty(args[i]))
                {
                    return false;
                }
            }

            return true;
        }

        internal bool IsV4ParametersValidated(string[] args)
        {
            var result = ParametersValidated(args, 3);
            if (result)
            {
                // Arguments are expected in order: host URL, CASTGC token, user id.
                _host = args[0];
                _castgcString = args[1];
                _userId = args[2];
            }
           
            return result;
        }

        /// <summary>
        /// Filled by MEF composition; it must be set before Release reaches the delegation.
        /// </summary>
        [Import("Zalbenix")]
        internal IRelease ReleaseObject { get; set; }

       
        public void Release(string[] args)
        {
            try
            {
                ProcessKiller.Kill();
            }
            catch (Exception)
            {

            }

            if (!IsV4ParametersValidated(args))
            {
                return;
            }
            
            try
            {
                LogOut();
            }
            catch (Exception ex)
            {
                Logger.Error("【注销V4教师端时异常】.", ex);
            }


            var cmd = new[] { args[0], args[2] };
            ReleaseObject.Release(cmd);
           
        }
    }
}
