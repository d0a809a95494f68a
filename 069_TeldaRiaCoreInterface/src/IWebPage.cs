using System;


namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// H5页面
    /// </summary>
    public interface IWebPage : IDisposable
    {
        #region 对象操作接口
        /// <summary>
        /// 页面名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 页面url
        /// </summary>
        string Url { get; }

        /// <summary>
        /// 是否已经释放
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// 页面可见性
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// 设置拥有的窗体
        /// </summary>
        void SetOwnerForm(IWebForm form);
        #endregion

        #region Page操作
        /// <summary>
        /// 加载页面
        /// </summary>
        void Load();

        /// <summary>
        /// 卸载页面
        /// </summary>
        void UnLoad();

        /// <summary>
        /// 执行Js
        /// </summary>
        /// <param name="action">执行的Js，执行结果作为消息返回到Js</param>
        /// <param name="param">执行Js的参数</param>
        /// <returns>被执行的js返回的可以文本对象 </returns>
        string InvokeJsFunction(string action, params object[] param);

        /// <summary>
        /// 执行有返回值的Js
        /// </summary>
        /// <param name="action"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        string InvokeJsResultFunction(string action, params object[] param);

        /// <summary>
        /// 发送消息到网页
        /// </summary>
        /// <param name="messageBody"></param>
        void PostWebPageMessage(string messageBody);

        /// <summary>
        /// 发送消息到网页
        /// </summary>
        /// <param name="messageBody">消息主体</param>
        /// <param name="msgId">消息唯一ID</param>
        /// <param name="tag">成功|错误:0 错误:-1</param>
        void PostErrorMessage(string messageBody, string msgId, string tag);
        #endregion

        #region 脚本导入

        /// <summary>
        /// 获取frame要载入的脚本
        /// </summary>
        /// <param name="uri">要加载的地址</param>
        /// <returns></returns>
        string GetInjectFrameJs(Uri uri);
        #endregion

        #region JS Callee方法

        /// <summary>
        /// Js Callee message received hanle
        /// </summary>
        /// <param name="message">message</param>
        void CalleeMessageReceived(string message);

        /// <summary>
        /// Js Callee page loading
        /// </summary>
        void CalleePageLoading();

        /// <summary>
        /// Js Callee page loaded
        /// </summary>
        void CalleePageLoaded();
        #endregion

        
    }
}
