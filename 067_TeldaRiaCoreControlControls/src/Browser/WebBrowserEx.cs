using System.Windows.Forms;

namespace TeldaRia.Core.Control.Controls.Browser
{
    /// <summary>
    /// 浏览器控件 (the WinForms browser the views place in their designers)
    /// </summary>
    public class WebBrowserEx : WebBrowser
    {
    }
}
