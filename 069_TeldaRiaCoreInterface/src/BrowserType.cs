/*
 * Browser engine kinds that IBrowserFactory and IBrowserManager.SetBrowserType choose between.
 */
namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 浏览器内核类型
    /// </summary>
    public enum BrowserType
    {
        geckofx,
        webkit,
        WebForms
    }
}
