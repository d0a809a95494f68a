using System;
using System.Windows.Forms;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 页面窗体的接口
    /// 主要用于wbeform的定制
    /// </summary>
    public interface IWebForm
    {
         /// <summary>
        /// 浏览器窗口
        /// </summary>
        IBrowser Browser { get; }

        /// <summary>
        /// 页面窗口
        /// </summary>
        IWebPage Page { get; }

        /// <summary>
        /// 设置webform显示样式
        /// </summary>
        /// <param name="cssAction"></param>
        void SetStlye(Action<Form> cssAction);

        /// <summary>
        /// 显示页面
        /// </summary>
        void ShowPage();


        /// <summary>
        /// 关闭页面
        /// </summary>
        void ClosePage();

    }
}
