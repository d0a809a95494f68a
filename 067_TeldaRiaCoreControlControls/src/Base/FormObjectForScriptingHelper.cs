using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TeldaRia.Core.Control
{
    /// <summary>
    /// The object a form's web page reaches as window.external.
    /// </summary>
    [ComVisible(true)]
    public class FormObjectForScriptingHelper
    {
        public FormObjectForScriptingHelper(Form form, WebBrowser browser)
        {
            browser.ObjectForScripting = this;
        }
    }
}
