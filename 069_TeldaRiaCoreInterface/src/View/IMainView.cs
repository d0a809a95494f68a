namespace TeldaRia.Core.Interface.View
{
    /// <summary>
    /// 登陆成功后界面接口
    /// </summary>
    public interface IMainView : IView
    {
        /// <summary>
        /// 操作方法
        /// </summary>
        /// <param name="parameters"></param>
        void Operator(params object[] parameters);
    }
}
