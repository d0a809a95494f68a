namespace TeldaRia.Core.Interface.View
{
    /// <summary>
    /// 登陆界面接口
    /// </summary>
    public interface ILoginView : IView
    {
        /// <summary>
        /// 界面重置
        /// </summary>
        void Reset();

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        void Login(string userName, string password,params string[] otherParameters);

        /// <summary>
        /// 退出登录
        /// </summary>
        void LoginOut();
    }
}
