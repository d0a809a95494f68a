/*
 * Holds the response shapes used by the account requests and the numeric login failure codes.
 * GetQuestion posts a request with no parameters and returns the deserialized wrapper, or null
 * when access fails. AuthState values are matched, as decimal strings, against the platform error
 * in SysAuthenticate.WebResponseSccuessed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TeldaRia.Core.Rest;

namespace TeldaRia.Core.Authenticate
{
    public class ProtectedQuestions
    {
        public List<PasswordProtectedQuestion> rs { get; set; }

        public static ProtectedQuestions GetQuestion()
        {
            WebClient client = new WebClient();
            var request = WebRequest.Create("ac_getAllSecurityQuestionOption", "appRequest", RestSharp.Method.POST);
            WebResponse<ProtectedQuestions> response = client.Execute<ProtectedQuestions>(request);
            if (!response.AccessSccuessed) return null;
            return response.Entity;
        }
    }

    /// <summary>
    /// One security question with its numeric id, the value the activation request sends as
    /// sysQuestionId.
    /// </summary>
    public class PasswordProtectedQuestion
    {
        public int id { get; set; }
        public string question { get; set; }        
    }

    public class AcountUniqueness
    {
        public bool result { get; set; }
    }

    /// <summary>
    /// Shared by activation, code sending and phone binding; SendIdentifyingCode copies info into
    /// its message.
    /// </summary>
    public class ActiveUser
    {
        public bool result { get; set; }
        public string info { get; set; }
    }

    /// <summary>
    /// 认证结果的状态
    /// </summary>
    public enum AuthState
    {
        /// <summary>
        /// The numbers must match the server's error codes, because the login check compares them
        /// as text.
        /// </summary>
        [Description("账号不存在")]
        AccountNotExist = 1,
        [Description("密码错误")]
        PasswordError = 2,
        [Description("手机/邮箱未验证")]
        AccountNotVerified = 3,
        [Description("用户删除")]
        AccountDeleted = 4,
        [Description("用户冻结")]
        AccountFrozen = 5,
        [Description("用户未激活")]
        AccountNotActive = 6,
        [Description("账号未生效")]
        AccountNoEffect = 7,
        [Description("账号无登录权限")]
        NoPermission = 8                

    }
}
