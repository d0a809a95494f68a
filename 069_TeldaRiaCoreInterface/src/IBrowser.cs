using System;
using System.Windows.Forms;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 浏览器
    /// </summary>
    public interface IBrowser : IDisposable
    {
        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 浏览器主体，可嵌入到客户端界面
        /// </summary>
        Control View { get; }

        /// <summary>
        /// h5页面的业务处理实例
        /// </summary>
        IWebPage CurrentPage { get; }

        /// <summary>
        /// 废弃：2013 4月
        /// 加载Web页面
        /// </summary>
        /// <param name="uri">Web地址</param>
        void Navigate(BrowserUri url);

        /// <summary>
        /// 加载Web页面
        /// </summary>
        /// <param name="uri">Web地址</param>
        void Navigate(IWebPage page);

        /// <summary>
        /// 销毁Web页面
        /// </summary>
        /// <param name="uri">Web地址</param>
        void End(IWebPage page);

        /// <summary>
        /// 初始化
        /// </summary>
        void Init();

        /// <summary>
        /// 刷新网页
        /// </summary>
        void Reload();

        /// <summary>
        /// 执行Js代码
        /// </summary>
        /// <param name="script"></param>
        void InvokeScript(string script);
        
        /// <summary>
        /// message post to Web page platfrom
        /// </summary>
        /// <param name="messageBody"></param>
        void PostWebPageMessage(string messageBody);

        /// <summary>
        /// message post to Web page platfrom
        /// </summary>
        /// <param name="messageError"></param>
        void PostErrorMessage(string messageError, string tag,string msgId);

        /// <summary>
        /// 允许支持全屏
        /// </summary>
        void EnableDefaultFullscreen();

        /// <summary>
        /// 废弃：2013 4月
        /// Message Received Event (By JS callee.message to CLR)
        /// Require that the target JS object in the message,so que clr can invoke the js method via target object.
        /// </summary>
        [Obsolete("为了兼容老接口，请请使用IWebPage.CalleeMessageReceived替换.")]
        event Action<string, string> MessageReceivedEvent;
    }
}
