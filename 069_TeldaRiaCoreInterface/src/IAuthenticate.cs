using System;
namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 认证接口：用来验证用户合法性
    /// </summary>
    public interface IAuthenticate
    {
        /// <summary>
        /// 在认证
        /// </summary>
        event Action<Exception> Authenticated;

        /// <summary>
        /// 认证中
        /// </summary>
        event Action<Exception> Authenticating;

        /// <summary>
        /// 是否已成功认证
        /// </summary>
        bool IsAuthenticated { get; }

        /// <summary>
        /// 用户模型数据
        /// </summary>
        object Value { get; }

        /// <summary>
        /// 认证
        /// </summary>
        /// <param name="account">账户</param>
        /// <param name="password">密码</param>
        /// <param name="parameters">其他扩展参数</param>
        /// <returns>成功/失败</returns>
        Model.Message Authenticate(string account, string password, params object[] parameters);


        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="cellphone">手机号</param>
        /// <param name="account">账号</param>
        /// <param name="result">0:验证码已发送至账号绑定的手机上  1：已输入的账号和手机号不匹配 2:2分钟内该手机号已发送验证码，请收到后再发送 3：存在验证码未失效，请从手机查看验证码 4：该手机号已被绑定用户数量达到上限 5：已输入的账号不存在，请重新输入</param>
        /// <returns>成功/失败</returns>
        bool SendIdentifyingCode(string cellphone, string account, out string result);

        /// <summary>
        /// 验证验证码
        /// </summary>
        /// <param name="identifyingCode">验证码</param>
        /// <param name="cellphone">手机号</param>
        /// <param name="account">账户</param>
        /// <returns>成功/失败</returns>
        bool CheckIdentifyingCode(string identifyingCode, string cellphone, string account);

        /// <summary>
        /// 提交用户信息
        /// </summary>
        /// <param name="acount">登录账户名</param>
        /// <param name="oldacount">原来的登录账户名</param>
        /// <param name="usertype">登录账户类型</param>
        /// <param name="questionid">登录账户安全问题编号</param>
        /// <param name="answer">登录账户安全问题答案</param>
        /// <param name="name">登录账户真实姓名</param>
        /// <param name="password">登录账户密码</param>
        /// <param name="subjectId">登录账户学科id</param>
        /// <param name="subject">登录账户学科</param>
        /// <param name="mphone">登录账户手机号</param>
        /// <returns></returns>
        bool SubmitUserinfo(string acount, string oldacount, int usertype, int questionid, string answer, string name, string password, string subjectId, string subject, string mphone);

        /// <summary>
        /// 验证登录名的唯一性
        /// </summary>
        /// <param name="account">现在的登录账户名</param>
        /// <param name="oldacount">原来的登录账户名</param>
        /// <returns>成功/失败</returns>
        bool AuthenticatAcountUniqueness(string acount, string oldacount);
        
        /// <summary>
        /// Returns whether the account is already signed in elsewhere.
        /// </summary>
        bool IsRepeatLogin(string account);

        /// <summary>
        /// Ends the current sign-in; contrast with the Authenticated event.
        /// </summary>
        void Logout();
    }
}
