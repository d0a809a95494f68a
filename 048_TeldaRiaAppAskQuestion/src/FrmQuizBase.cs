/*
 * A borderless window that fills the primary screen's working area and hosts a browser view in its
 * content panel, with minimize and close buttons in a 50-pixel strip along the bottom. The
 * constructor builds the designer layout, subscribes to resolution changes and sizes the window;
 * each resolution change sizes it again. On Load the panel is shortened, the buttons are placed
 * and given their icons, and the window is brought to the front. InsertBrowseView creates and adds
 * the browser, and it must run before NavigateHttpUri, which uses _browserView and
 * uriAbsolutePath. Closing the form disposes the browser.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.ResourceManager;
using TeldaRia.Core.Common.WindowsSdk;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Control.Controls.Button;
using TeldaRia.Core.Common.Constant;

namespace TeldaRia.App.AskQuestion
{
    public partial class FrmQuizBase : Form
    {
        /// <summary>
        /// 浏览器接口
        /// </summary>
        protected IBrowser _browserView = null;

        /// <summary>
        /// These icon paths are built under GlobalVariant.ImagePath and read by SetBtnIcon on Load;
        /// in design mode the constructor swaps them for relative paths.
        /// </summary>
        protected string btnCloseNormalIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/关闭_默认.png");

        protected string btnCloseHoverIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/关闭_悬浮.png");

        protected string btnMinNormalIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/最小化_默认.png");

        protected string btnMinHoverIcon = Path.Combine(GlobalVariant.ImagePath, "AskQuestion/最小化_悬浮.png");

        /// <summary>
        /// NavigateHttpUri passes this value as the AbsolutePath of an http BrowserUri.
        /// </summary>
        protected string uriAbsolutePath;

        protected string uriRelativePath;

        /// <summary>
        /// 提问视图边框大小
        /// </summary>
        protected int borderWidth = 1;

        /// <summary>
        /// 提问视图标题栏高度
        /// </summary>
        protected int titleHeight = 38;

        /// <summary>
        /// Only Frm_Paint reads this, and nothing here changes it from true.
        /// </summary>
        private bool _isShowTitle = true;

        public BrowserUriScheme uriScheme;

        public FrmQuizBase()
        {
            InitializeComponent();
            SetFormEvents();
            SetWindowState();
            if(this.DesignMode)
            {
                btnCloseNormalIcon = "../TeldaRia.Core.Data/Image/AskQuestion/关闭_默认.png";

                btnCloseHoverIcon = "../TeldaRia.Core.Data/Image/AskQuestion/关闭_悬浮.png";

                btnMinNormalIcon = "../TeldaRia.Core.Data/Image/AskQuestion/最小化_默认.png";

                btnMinHoverIcon = "../TeldaRia.Core.Data/Image/AskQuestion/最小化_悬浮.png";
            }
        }

        /// <summary>
        /// 视图窗体事件
        /// </summary>
        protected virtual void SetFormEvents()
        {
            // The monitor is a singleton that outlives the form, so the Disposed handler
            // unsubscribes; otherwise the monitor would keep calling into a disposed form.
            ResolutionMonitor.Instance.ResolutionChangedEvent += Instance_ResolutionChangedEvent;
            this.Disposed += (s, e) => ResolutionMonitor.Instance.ResolutionChangedEvent -= Instance_ResolutionChangedEvent;
            this.Load += new EventHandler(Frm_Load);
        }

        private void Instance_ResolutionChangedEvent(Rectangle bounds, Rectangle workingArea)
        {
            SetWindowState();
        }

        protected virtual void Frm_Load(object sender, EventArgs e)
        {
            SetBtnIcon();
            // Example: with Width 1920, Height 1040 and 38x35 buttons, the panel is 990 high,
            // close sits at (1852, 998) since (50-35)/2 is 7 by integer division, and minimize
            // sits at (1774, 998).
            this.pnl_Content.Height = this.Height - 50;
            this.rebtnClose.Location = new Point(this.Width - this.rebtnClose.Width - 30, this.Height - this.rebtnClose.Height - (50 - this.rebtnClose.Height) / 2);
            this.btn_Min.Location = new Point(this.Width - this.btn_Min.Width - this.rebtnClose.Width - 70, this.Height - this.btn_Min.Height - (50 - this.btn_Min.Height) / 2);
            SetIcon();
            // The call needs a window handle, so it is skipped when none exists yet.
            if(this.IsHandleCreated)
            {
                WinApi.SetForegroundWindow(this.Handle);
            }
        }

        private void SetIcon()
        {
            this.Icon = ImageResource.ApplicationIco;
        }

        /// <summary>
        /// 图片转数据流
        /// </summary>
        /// <param name="image">Image</param>
        /// <returns>Stream数据流</returns>
        public static Stream ToStream(Image image)
        {
            // The stream keeps the image's original encoding and is rewound to 0 so readers start
            // at the first byte; the caller owns it and must dispose it.
            MemoryStream stream = new MemoryStream();
            image.Save(stream, image.RawFormat);
            stream.Position = 0;
            return stream;
        }

        protected void SetWindowState()
        {
            // Resolution events may arrive off the UI thread, so the call is re-run synchronously
            // on the form's thread.
            if(this.InvokeRequired)
            {
                this.Invoke(new Action(SetWindowState));
                return;
            }
            // Using the working area rather than the full bounds leaves the taskbar uncovered.
            this.Location = new Point(0, 0);
            this.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            this.Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
        }

        protected virtual void Frm_Paint(object sender, PaintEventArgs e)
        {
            if(_isShowTitle)
            {
                // Paints a 38-pixel dark band with the form's Text in white as a title bar.
                e.Graphics.InterpolationMode = InterpolationMode.Low;
                Graphics g = e.Graphics;
                Rectangle rec = new Rectangle(0, 0, this.Width, 38);
                g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml("#474246")), rec);
                e.Graphics.DrawString(this.Text, new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel),
                                      new SolidBrush(ColorTranslator.FromHtml("#ffffff")), new PointF(20, 9));
            }
        }

        protected virtual void Frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if(_browserView != null)
            {
                // Clearing the field after disposal keeps later code from using the disposed
                // browser.
                _browserView.Dispose();
                _browserView = null;
            }
        }

        protected virtual void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btn_Min_Click(object sender, EventArgs e)
        {
            // Selected is reset so the button does not keep its selected image after the window is
            // restored.
            btn_Min.Selected = false;
            this.WindowState = FormWindowState.Minimized;
        }

        protected virtual void SetBtnIcon()
        {
            SetBtnMinIcon();
            SetBtnCloseIcon();
        }

        private void SetBtnMinIcon()
        {
            // The hover icon also serves as the selected image.
            btn_Min.SelectedImage = ImageHelper.GetImage(this.btnMinHoverIcon);
            btn_Min.HoverImage = ImageHelper.GetImage(this.btnMinHoverIcon);
            btn_Min.NormalImage = ImageHelper.GetImage(this.btnMinNormalIcon);
        }

        private void SetBtnCloseIcon()
        {
            rebtnClose.SelectedImage = ImageHelper.GetImage(this.btnCloseHoverIcon);
            rebtnClose.HoverImage = ImageHelper.GetImage(this.btnCloseHoverIcon);
            rebtnClose.NormalImage = ImageHelper.GetImage(this.btnCloseNormalIcon);
        }

        protected void AddBrowserView()
        {
            // CreateBrowserView must have run first; with _browserView null this throws.
            pnl_Content.Controls.Add(_browserView.View);
        }

        public virtual void InsertBrowseView(string brwsName)
        {
            CreateBrowserView(brwsName);
            AddBrowserView();
        }

        protected virtual void CreateBrowserView(string brwsName)
        {
            // Empty names are rejected along with null, both as ArgumentNullException.
            if(string.IsNullOrEmpty(brwsName))
            {
                throw new ArgumentNullException("brwsName");
            }

            // The browser comes from the factory held by the manager registered globally under
            // GlobalObjDefine.Browser.
            _browserView = GlobalVariant.GetValue<IAppBrowseManager>(GlobalObjDefine.Browser).BrowserManager.
                BrowserFactory.CreateBrowser(brwsName);
            _browserView.View.BackColor = Color.White;
            // Fill docking makes the view take up all of pnl_Content once it is added.
            _browserView.View.Dock = DockStyle.Fill;
            // The handler is attached before Init so a message raised during initialization still
            // reaches it.
            _browserView.MessageReceivedEvent += BrowserView_MessageReceivedEvent;
            _browserView.Init();
        }

        /// <summary>
        /// Messages are ignored by default; subclasses override this to act on them.
        /// </summary>
        protected virtual void BrowserView_MessageReceivedEvent(string url, string msg)
        {
            // do nothing;
        }

        protected void NavigateHttpUri()
        {
            if (this.InvokeRequired)
            { 
                this.Invoke(new Action(NavigateHttpUri));
                return;
            }
            // The scheme is always Http here; the public uriScheme field is not consulted.
            var browserUri = new BrowserUri() { AbsolutePath = this.uriAbsolutePath, Scheme = BrowserUriScheme.Http };
            _browserView.Navigate(browserUri);
        }

    }
}
