namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 提供浏览器功能的接口
    /// 支持IObjectBuilder接口实例开启导入
    /// </summary>
    public interface IAppBrowseManager
    {
         /// <summary>
        /// 浏览器功能管理
        /// </summary>
        IBrowserManager BrowserManager { get; set; }
       
    }
}
