/*
 * Shows a borderless, maximized form that hosts a browser taken from the global browser factory
 * and opens the URI passed to its constructor over http. On load the form creates the browser,
 * adds its view to the content panel, and lays out the minimize and close buttons in a 50-pixel
 * strip along the bottom edge. Closing the form disposes the browser and clears the field, and
 * NavigateHttpUri then returns early.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Common.ResourceManager;
using TeldaRia.Core.Common.WindowsSdk;
using TeldaRia.Core.Control.Controls.Button;
using TeldaRia.Core.Interface;

namespace TeldaRia.Core.WebBrowser
{
    /// <summary>
    /// web页面画布类
    /// </summary>
    public partial class FrmWebPage : Form
    {
        #region 私有属性

        /// <summary>
        /// Image paths are resolved from GlobalVariant.ImagePath when the form is constructed,
        /// before SetIcons reads them.
        /// </summary>
        protected string btnCloseNormalIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/关闭_默认.png");
        protected string btnCloseHoverIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/关闭_悬浮.png");
        protected string btnMinNormalIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/最小化_默认.png");
        protected string btnMinHoverIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/最小化_悬浮.png");
        protected IBrowser _browserView;
        /// <summary>
        /// Used as the AbsolutePath each time NavigateHttpUri builds its request.
        /// </summary>
        protected string uriAbsolutePath;
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmWebPage(string uri)
        {
            InitializeComponent();
            this.FormClosed += FrmWebPage_FormClosed;
            Load += FrmWebPage_Load;
            uriAbsolutePath = uri;
            // Must follow InitializeComponent, because the buttons it sets images on are created
            // there.
            SetIcons();
        }

        #region 私有方法

        #region 方法

        /// <summary>
        /// 设置窗口图片
        /// </summary>
        private void SetIcons()
        {
            Icon = ImageResource.ApplicationIco;
            btnMin.SelectedImage = ImageHelper.GetImage(btnMinHoverIcon);
            btnMin.HoverImage = ImageHelper.GetImage(btnMinHoverIcon);
            btnMin.NormalImage = ImageHelper.GetImage(btnMinNormalIcon);

            btnClose.SelectedImage = ImageHelper.GetImage(btnCloseHoverIcon);
            btnClose.HoverImage = ImageHelper.GetImage(btnCloseHoverIcon);
            btnClose.NormalImage = ImageHelper.GetImage(btnCloseNormalIcon);
        }

        private void FrmWebPage_Load(object sender, EventArgs e)
        {
            // The window text becomes the browser name, and an empty text makes CreateBrowserView
            // generate one.
            CreateBrowserView(Text);
            if (IsHandleCreated)
            {
                WinApi.SetForegroundWindow(Handle);
            }
            // The panel leaves 50 px at the bottom, and each button is centred vertically in that
            // strip: at 1152x711 the close button lands at (1084, 669), since (50-35)/2 is 7, and
            // the minimize button at (1006, 669).
            pnlContent.Height = Height - 50;
            btnClose.Location = new Point(this.Width - btnClose.Width - 30, Height - btnClose.Height - (50-btnClose.Height)/ 2);
            btnMin.Location = new Point(this.Width - btnMin.Width - btnClose.Width - 70, Height - btnMin.Height - (50 - btnMin.Height) / 2); 
        }     

        void FrmWebPage_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The field is nulled so later NavigateHttpUri calls return early.
            if(_browserView != null) _browserView.Dispose();
            _browserView = null;
        }

        #endregion
        #endregion

        #region 受保护的方法

        /// <summary>
        /// 创建浏览器
        /// </summary>
        /// <param name="brwsName">浏览器名称</param>
        protected virtual void CreateBrowserView(string brwsName)
        {
            if (string.IsNullOrEmpty(brwsName))
            {
                // Seconds plus milliseconds only, so generated names can repeat across minutes.
                brwsName = "FrmWebPage" + DateTime.Now.ToString("ssfff");
            }
            // The view is styled and initialised before it is added to the panel, and navigation
            // happens last.
            _browserView = GlobalVariant.GetValue<IAppBrowseManager>(GlobalObjDefine.Browser).BrowserManager.BrowserFactory.CreateBrowser(brwsName);
            _browserView.View.BackColor = Color.White;
            _browserView.View.Dock = DockStyle.Fill;
            _browserView.Init();
            pnlContent.Controls.Add(_browserView.View);
            NavigateHttpUri();
        }

        #endregion

        #region 公共方法
        public void NavigateHttpUri()
        {
            if(_browserView == null)
            {
                return;
            }
            // Re-runs itself on the UI thread when called from another thread.
            if (InvokeRequired) 
            {
                Invoke(new Action(NavigateHttpUri));
                return;
            }

            var uri = new BrowserUri()
                     {
                         AbsolutePath = uriAbsolutePath,
                         Scheme = BrowserUriScheme.http
                     };
            _browserView.Navigate(uri);
        }

        private void BtnMin_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            // Close then raises FormClosed, which disposes the browser again and clears the field.
            if (_browserView != null)
                _browserView.Dispose();
            Close();
        }

        #endregion


    }
}
