/*
 * Logs a user in against a remote service and handles the related account requests. Authenticate
 * posts the account, password and a fixed product mark through a new WebClient. It hands the typed
 * response to WebResponseSccuessed, which writes failure text into the static AuthMessage from the
 * platform error code, or rejects an account that is outside its validity window or whose
 * user_type is not 27. On success the entity goes into Value and the global user slot, and session
 * values from the response body become cookies for WebClient.ValtetroUri before the browser
 * manager is told to set its cookies. The remaining methods each send one request for account
 * uniqueness, activation, phone codes, a heartbeat check or logout; the heartbeat and logout read
 * the CASTGC value that Authenticate stored globally.
 */
using System;
using System.Collections.Generic;
using TeldaRia.Core.Rest;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using System.Collections;
using TeldaRia.Core.Common.Constant;
using System.Reflection;
using log4net;
using System.IO;
using TeldaRia.Core.Interface.Model;
using RestSharp;
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface.Model.User;

namespace TeldaRia.Core.Authenticate
{
    /// <summary>
    /// 服务器端验证消息反序列化对象
    /// </summary>
    public class AuthenticationInfoBase : TeldaRia.Core.Interface.Model.User.app_user
    {
        public AuthenticationInfoBase()
        { }
    }

    /// <summary>
    /// 系统（服务器端）验证
    /// </summary>
    [Export(typeof(IAuthenticate))]
    public class SysAuthenticate : IAuthenticate
    {
        public event Action<Exception> Authenticated;
        public event Action<Exception> Authenticating;
        /// <summary>
        /// Set to true only by a successful Authenticate; nothing here sets it back to false.
        /// </summary>
        public bool IsAuthenticated { get; private set; }
        /// <summary>
        /// Holds the deserialized login entity from the last successful Authenticate.
        /// </summary>
        public object Value { get; private set; }
        private ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Creates the one shared Message before any instance can read or write it.
        /// </summary>
        static SysAuthenticate()
        {
            AuthMessage = new Interface.Model.Message();
        }


        /// <summary>
        /// Shared by every instance, and returned by reference from both branches of Authenticate,
        /// so a caller's message is rewritten by the next login attempt from anywhere.
        /// </summary>
        public static Message AuthMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// The extra parameters are not used; the result is always the shared AuthMessage, holding
        /// either the success values set below or the failure text set by WebResponseSccuessed.
        /// </summary>
        public TeldaRia.Core.Interface.Model.Message Authenticate(string account, string password, params object[] parameters)
        {
            logger.InfoFormat("开始服务器端验证");
            WebClient client = this.SetWebClient();
            WebRequest request = SetWebRequestParma(account, password);
            WebResponse<AuthenticationInfoBase> response = client.Execute<AuthenticationInfoBase>(request);
            // The check also fills AuthMessage when it fails, so the else branch only has to
            // return it.
            if (this.WebResponseSccuessed(response))
            {
                this.Value = response.Entity;
                this.IsAuthenticated = true;
                //写用户信息到全局对象
                GlobalVariant.SetValue(GlobalObjDefine.UserInfo, (Interface.Model.User.app_user)response.Entity);
                //设置服务器端认证 Cookie
                string CASTGC = response.GetPropertieFromBody<string>("CASTGC");
                // The cookie is set only for a non-empty value, but the global CASTGC entry is
                // written either way, and IsRepeatLogin and Logout later send whatever was stored.
                if (!string.IsNullOrEmpty(CASTGC))
                    WebClient.SetCookie(WebClient.ValtetroUri, "CASTGC", CASTGC, "/");
                GlobalVariant.SetValue("CASTGC", CASTGC);
                // Both serversessionId and jsessionid feed the JSESSIONID cookie; when the body
                // carries both, the jsessionid value is written last and is the one that remains.
                string jsession = response.GetPropertieFromBody<string>("serversessionId");
                if (!string.IsNullOrEmpty(jsession))
                    WebClient.SetCookie(WebClient.ValtetroUri, "JSESSIONID", jsession, "/");
                string privacy = response.GetPropertieFromBody<string>("CASPRIVACY");
                WebClient.SetCookie(WebClient.ValtetroUri, "CASPRIVACY", privacy, "/");

                string CAS_PersistentCookie = response.GetPropertieFromBody<string>("jsessionid");
                if (!string.IsNullOrEmpty(CAS_PersistentCookie))
                    WebClient.SetCookie(WebClient.ValtetroUri, "JSESSIONID", CAS_PersistentCookie, "/");

                //登录优课成功，设置所有浏览器cookies
                var browser = GlobalVariant.GetValue<IAppBrowseManager>(GlobalObjDefine.Browser);
                // The browser manager is present only if something registered it under
                // GlobalObjDefine.Browser; without it, only the WebClient cookies are set.
                if (browser != null)
                {
                    browser.BrowserManager.SetCookie();
                }


                // The error text is cleared because the shared message may still hold text from an
                // earlier failed attempt.
                AuthMessage.result = true;
                AuthMessage.error = "";
                // Stored as text in this format because Logout sends it unchanged as loginTime.
                GlobalVariant.LoginTime = response.Entity.currentdate.ToString("yyyy-MM-dd HH:mm:ss");
                logger.InfoFormat("服务器端登录验证通过");
                return AuthMessage;
            }
            else
            {
                return AuthMessage;
            }
        }

        /// <summary>
        /// Builds the login request: the account goes in as symbol, the password as pwd, plus the
        /// fixed product mark.
        /// </summary>
        private WebRequest SetWebRequestParma(string account, string password)
        {
            WebRequest request = WebRequest.Create(YoukeCenterApi.auth_login, "appRequest", Method.POST);
            request.AddWebParam("symbol", account);
            request.AddWebParam("pwd", password);
            request.AddWebParam("produceMark", "MB1025");
            return request;
        }

        /// <summary>
        /// Each request gets a fresh WebClient; the login cookies are written through the static
        /// WebClient.SetCookie rather than through this instance.
        /// </summary>
        private WebClient SetWebClient()
        {
            return new WebClient();
        }

        /// <summary>
        /// 密码错误或者其他。设置 AuthMessage 值
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private bool WebResponseSccuessed(WebResponse<AuthenticationInfoBase> response)
        {
            // On an access failure, the raw PlatformError goes into type and is compared with each
            // AuthState value as a decimal string, so for example "5" (AccountFrozen) gives the
            // frozen text; any code that matches none of them gives the connection-failure text.
            if (!response.AccessSccuessed)
            {
                logger.ErrorFormat("服务器返回的错误信息：{0}", response.PlatformError);
                AuthMessage.result = false;
                AuthMessage.type = response.PlatformError;
                if (response.PlatformError == Convert.ToInt32(AuthState.AccountNotExist).ToString())
                {
                    AuthMessage.error = "账号不存在";
                }
                else if (response.PlatformError == Convert.ToInt32(AuthState.PasswordError).ToString())
                {
                    AuthMessage.error = "密码错误，请重新输入";
                }
                else if (response.PlatformError == Convert.ToInt32(AuthState.AccountNotVerified).ToString())
                {
                    AuthMessage.error = "您输入的手机/邮箱未验证，请先验证";
                }
                else if (response.PlatformError == Convert.ToInt32(AuthState.AccountDeleted).ToString())
                {
                    AuthMessage.error = "用户删除";
                }
                else if (response.PlatformError == Convert.ToInt32(AuthState.AccountFrozen).ToString())
                {
                    AuthMessage.error = "用户冻结";
                }
                else if (response.PlatformError == Convert.ToInt32(AuthState.AccountNotActive).ToString())
                {
                    AuthMessage.error = "用户未激活";
                }
                else if (response.PlatformError == Convert.ToInt32(AuthState.AccountNoEffect).ToString())
                {
                    AuthMessage.error = "账号尚未生效";
                }
                else if (response.PlatformError == Convert.ToInt32(AuthState.NoPermission).ToString())
                {
                    AuthMessage.error = "账号无登录权限";
                }
                else
                {
                    AuthMessage.error = "服务器连接失败";
                }
                return false;
            }
            else
            {
                // Expiry is checked before user type, so an account that fails both checks reports
                // expiry.
                if (this.IsExpired(response))
                {
                    AuthMessage.result = false;
                    AuthMessage.error = "账号已过期";
                    return false;
                }
                if (!this.IsTeacher(response))
                {
                    AuthMessage.result = false;
                    AuthMessage.error = "请用教师帐号登陆";
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Uses the Date header from the server response, not the local clock. The result is true
        /// when that time is before deadline_start_date or after deadline_end_date; both bounds
        /// count as still valid.
        /// </summary>
        private bool IsExpired(WebResponse<AuthenticationInfoBase> response)
        {
            DateTime DateTimeFromResponse;
            DateTime.TryParse(response.Protocol.headers.date, out DateTimeFromResponse);
            return !(DateTimeFromResponse >= response.Entity.deadline_start_date && DateTimeFromResponse <= response.Entity.deadline_end_date);
        }

        /// <summary>
        /// Only a user_type of exactly 27 passes; any other value makes login fail with the
        /// teacher-account text.
        /// </summary>
        private bool IsTeacher(WebResponse<AuthenticationInfoBase> response)
        {
            return response.Entity.user_type == 27;
        }

        /// <summary>
        /// 账号校验
        /// </summary>
        /// <param name="account"></param>
        public bool CheckAccount(string account)
        {
            logger.InfoFormat("开始服务器端验证，验证教师账号权限");
            WebClient client = this.SetWebClient();
            WebRequest request = SetWebRequestParma(account, "");
            client.Execute<AuthenticationInfoBase>(request);
            return false;
        }

        //验证账号可用
        public bool AuthenticatAcountUniqueness(string acount, string oldacount)
        {
            WebClient client = this.SetWebClient();
            WebRequest request = WebRequest.Create("ac_checkAccountUnique", "appRequest", Method.POST);
            request.AddWebParam("account", acount);
            request.AddWebParam("orgAccount", oldacount);
            WebResponse<AcountUniqueness> en = client.Execute<AcountUniqueness>(request);
            if (!en.AccessSccuessed) return false;
            return en.Entity.result;
        }

        //激活
        public bool SubmitUserinfo(string acount, string oldacount, int usertype, int questionid, string answer,
            string name, string password, string subjectId, string subject, string mphone)
        {
            // Sends all ten activation fields in one POST, and returns false on an access failure,
            // otherwise the server's result flag.
            WebClient client = this.SetWebClient();
            WebRequest request = WebRequest.Create("ac_accountActivation", "appRequest", Method.POST);
            request.AddWebParam("userType", usertype);
            request.AddWebParam("sysQuestionId", questionid);
            request.AddWebParam("sysSecurityAnswer", answer);
            request.AddWebParam("orgAccount", oldacount);
            request.AddWebParam("account", acount);
            request.AddWebParam("name", name);
            request.AddWebParam("password", password);
            request.AddWebParam("subjectId", subjectId);
            request.AddWebParam("subject", subject);
            request.AddWebParam("cellphone", mphone);            
            WebResponse<ActiveUser> en = client.Execute<ActiveUser>(request);
            if (!en.AccessSccuessed) return false;
            return en.Entity.result;
        }

        public bool SendIdentifyingCode(string cellphone, string account, out string message)
        {
            bool result = false;
            Dictionary<string, string> parms = new Dictionary<string, string>() 
            { 
                { "cellphone", cellphone }, { "account", account } 
            };

            // Success needs both a successful access and a deserialized entity, while message is
            // built from the entity whenever one exists.
            WebResponse<ActiveUser> we = this.IdentifyingCodeRequest<ActiveUser>("user_createPhoneSN", "appRequest", parms);

            if (we.AccessSccuessed && we.Entity != null)
            {
                result = true;
            }

            // The reply is assembled by hand; an entity with result true and info "sent" gives
            // {"result":"True","info":"sent"}, because bool formats as True or False.
            if (we.Entity == null)
                message = "{\"result\":\"False\",\"info\":\"\"}";
            else
                message = "{\"result\":\"" + we.Entity.result + "\",\"info\":\"" + we.Entity.info + "\"}";
            return result;
        }
        
        public bool CheckIdentifyingCode(string identifyingCode, string cellphone, string account)
        {
            bool result = false;
            Dictionary<string, string> parms = new Dictionary<string, string>() 
            { 
                { "vAnswer", identifyingCode }, { "cellphone", cellphone }, { "account", account }
            };

            WebResponse<ActiveUser> we = this.IdentifyingCodeRequest<ActiveUser>("user_phoneBinding", "appRequest", parms);

            // All three conditions must hold; a reachable server that answers with result false
            // still gives false.
            if (we.AccessSccuessed && we.Entity != null && we.Entity.result)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Adds each dictionary pair as a form parameter, in dictionary enumeration order, and
        /// returns the raw response without checking it.
        /// </summary>
        private WebResponse<T> IdentifyingCodeRequest<T>(string serviceId, string resource, Dictionary<string, string> parms)
        {
            WebClient client = this.SetWebClient();
            var request = WebRequest.Create(serviceId, resource, Method.POST);
            foreach (var p in parms)
            {
                request.AddWebParam(p.Key, p.Value);
            }
            WebResponse<T> response = client.Execute<T>(request);
            return response;
        }

        /// <summary>
        /// 是否非法登录
        /// </summary>
        /// <returns></returns>
        public bool IsRepeatLogin(string account)
        {
            // Sends the global user's account and the stored CASTGC value; the result becomes true
            // only when the heartbeat answers with a result that converts to 0, and any exception
            // during the call is logged and yields false.
            bool result = false;
            WebClient client = this.SetWebClient();
            var request = WebRequest.Create("auth_heart", "appRequest", Method.POST);
            request.AddWebParam("account", GlobalVariant.GetUser().account);
            request.AddWebParam("CASTGC", GlobalVariant.GetValue<string>("CASTGC"));
            request.AddWebParam("produceMark", "MB1025");
            try
            {
                WebResponse<Hashtable> response = client.Execute<Hashtable>(request);
                if (response.AccessSccuessed && response.Entity != null)
                    if (Convert.ToInt32(response.Entity["result"]) == 0)
                    {
                        result = true;
                    }
                return result;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return result;
            }
        }

        /// <summary>
        /// Returns without a request when no user is stored or the client's cookie container is
        /// empty. Any exception is swallowed, and the server's answer is only logged, so callers
        /// get no signal of success or failure.
        /// </summary>
        public void Logout()
        {
            try
            {
                if (GlobalVariant.GetUser() == null) return;
                WebClient client = this.SetWebClient();
                if (client.CookieContainer.Count == 0) return;
                var request = WebRequest.Create(YoukeCenterApi.LoginOut, "appRequest", Method.POST);
                request.AddWebParam("CASTGC", GlobalVariant.GetValue<string>("CASTGC"));
                request.AddWebParam("CASPRIVACY", WebClient.GetCasCook("CASPRIVACY"));
                request.AddWebParam("produceMark", "MB1025");
                request.AddWebParam("loginTime", GlobalVariant.LoginTime);
                request.AddWebParam("userId", GlobalVariant.GetUser()?.id);
                WebResponse<Hashtable> response = client.Execute<Hashtable>(request);
                if (response.AccessSccuessed)
                {
                    logger.Info("服务器退出成功");
                }
                else
                {
                    logger.Info("服务器退出失败－" + response.PlatformError);
                }
            }
            catch
            {

            }
        }
    }
}
