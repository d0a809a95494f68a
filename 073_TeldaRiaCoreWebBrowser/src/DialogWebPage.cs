/*
 * Defines a web page that shows its owner after the base load and closes the owner before the base
 * unload, so the owner is visible only while the page is loaded.
 */
using Newtonsoft.Json;

namespace TeldaRia.Core.WebBrowser
{
    /// <summary>
    /// 打开对话框的web页面
    /// </summary>
    public class DialogWebPage : WebPage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="url"></param>
        public DialogWebPage(string name = "",string url = "")
            :base(name, url)
        {
        }

        /// <summary>
        /// 加载
        /// </summary>
        public override void Load()
        {
            base.Load();
            if (Owner != null)
                Owner.ShowPage();
        }

        /// <summary>
        /// 卸载
        /// </summary>
        public override void UnLoad()
        {
            if (Owner != null)
                Owner.ClosePage();
            base.UnLoad();
        }

        private string MakeParames(string module,string appPath,string name,string args = null)
        {
            // Example: module "m", appPath "a", name "n" and no args gives
            // m?{"appPath":"a","name":"n","args":null}.
            return string.Format("{0}?{1}",module,JsonConvert.SerializeObject(new {appPath,name,args}));
        }
    }
}
