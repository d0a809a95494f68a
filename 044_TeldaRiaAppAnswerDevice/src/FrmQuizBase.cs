/*
 * Base window that fills the primary screen's working area, hosts a browser view in pnl_Content,
 * and keeps minimize and close buttons in a 50 px strip at the bottom. The constructor wires the
 * resolution handler, the Load handler and the initial size. Load lays out the panel and buttons
 * from that size. CreateBrowserView (through InsertBrowseView) must run before AddBrowserView,
 * NavigateHttpUri or the close button, since all of them dereference browserView. When the form
 * closes, the browser is disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common;
using Constant = TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Common.ResourceManager;
using TeldaRia.Core.Common.WindowsSdk;
using TeldaRia.Core.Control.Controls.Button;
using TeldaRia.Core.Interface;

namespace TeldaRia.App.AnswerDevice
{
    public partial class FrmQuizBase : Form
    {
        /// <summary>
        /// Button image paths under the global image root; they are loaded in SetBtnIcon when the
        /// form loads.
        /// </summary>
        protected string btnCloseNormalIcon = System.IO.Path.Combine(GlobalVariant.ImagePath, "AskQuestion/关闭_默认.png");
        protected string btnCloseHoverIcon = System.IO.Path.Combine(GlobalVariant.ImagePath, "AskQuestion/关闭_悬浮.png");
        protected string btnMinNormalIcon = System.IO.Path.Combine(GlobalVariant.ImagePath, "AskQuestion/最小化_默认.png");
        protected string btnMinHoverIcon = System.IO.Path.Combine(GlobalVariant.ImagePath, "AskQuestion/最小化_悬浮.png");
        protected int borderWidth = 1;
        /// <summary>
        /// Height in pixels of the title band that Frm_Paint fills.
        /// </summary>
        protected int titleHeight = 38;
        private bool _isShowTitle = true;

        /// <summary>
        /// Created by CreateBrowserView and disposed and nulled in Frm_FormClosed.
        /// </summary>
        protected IBrowser browserView;
        protected string uriAbsolutePath;
        protected string uriRelativePath;
        public BrowserUriScheme uriScheme;

        public FrmQuizBase()
        {
            // Designer setup must come first, because the following calls touch the form and its
            // controls.
            InitializeComponent();
            SetFormEvents();
            SetWindowState();
        }

        #region 响应窗体事件
        /// <summary>
        /// 加載界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Frm_Load(object sender, EventArgs e)
        {
            SetBtnIcon();
            // Leaves a 50 px strip at the bottom for the buttons.
            pnl_Content.Height = this.Height-50;
            // Puts the close button 30 px from the right and centres it vertically in the strip,
            // using integer division. With a 1920×1040 form and a 38×35 button, the result is
            // (1852, 998).
            rebtnClose.Location = new Point(this.Width - rebtnClose.Width - 30, this.Height - rebtnClose.Height - (50 - rebtnClose.Height) / 2);
            // The minimize button sits to the left of close with a 40 px gap. At width 1920 its x
            // is 1920−38−38−70 = 1774.
            btn_Min.Location = new Point(this.Width - btn_Min.Width - rebtnClose.Width - 70, this.Height - btn_Min.Height - (50 - btn_Min.Height) / 2);
            SetIcon();
            // The check keeps the form from forcing a handle to be created just to bring itself to
            // the front.
            if (this.IsHandleCreated)
            {
                WinApi.SetForegroundWindow(this.Handle);
            }
        }
        private void SetIcon()
        {
            this.Icon = ImageResource.ApplicationIco;
        }
        /// <summary>
        /// 由图片转成流
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static System.IO.Stream ToStream(Image image)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // Saving in RawFormat keeps the image's original encoding. The caller owns the
            // returned stream.
            image.Save(stream, image.RawFormat);
            // Rewinds the stream so readers start at the first byte rather than at the end of the
            // written data.
            stream.Position = 0;
            return stream;
        }


        protected void SetWindowState()
        {
            // When called off the UI thread, for example from the resolution event, it re-runs
            // itself synchronously on the form's thread.
            if (InvokeRequired)
            {
                Invoke(new Action(SetWindowState));
                return;
            }
            this.Location = new Point(0, 0);
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
        }

        /// <summary>
        /// 界面渲染
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Frm_Paint(object sender, PaintEventArgs e)
        {
            // Draws a dark band titleHeight px tall across the full width, with the window text at
            // (20, 9).
            if (_isShowTitle)
            {
                e.Graphics.InterpolationMode = InterpolationMode.Low;
                e.Graphics.FillRectangle(new SolidBrush(ColorTranslator.FromHtml("#474246")), new Rectangle(0, 0, this.Width, titleHeight));
                e.Graphics.DrawString(this.Text, new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel),
                        new SolidBrush(ColorTranslator.FromHtml("#ffffff")), new PointF(20, 9));
            } 
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The null check lets this run safely for a form that never created a browser.
            if (browserView != null)
            {
                browserView.Dispose();
                browserView = null;
            }
        }
        /// <summary>
        /// 窗体关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Frm_FormClosing(object sender, FormClosingEventArgs e)
        {

        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void btnClose_Click(object sender, EventArgs e)
        {
            // The form does not close itself here. It asks the page to run uploadData(1,'').
            browserView.InvokeScript("uploadData(1,'')");
        }

        /// <summary>
        /// 最小化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void btn_Min_Click(object sender, EventArgs e)
        {
            // Clears Selected so the button does not keep its selected image after the window is
            // restored.
            this.btn_Min.Selected = false;
            this.WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// 设置窗体事件
        /// </summary>
        protected virtual void SetFormEvents()
        {
            ResolutionMonitor.Instance.ResolutionChangedEvent += Instance_ResolutionChangedEvent;
            // The singleton would otherwise keep a reference to this form and call into it after
            // disposal.
            this.Disposed += (s, e) => ResolutionMonitor.Instance.ResolutionChangedEvent -= Instance_ResolutionChangedEvent;
            this.Load += Frm_Load;
        }

        void Instance_ResolutionChangedEvent(Rectangle bounds, Rectangle workingArea)
        {
            // Re-fits the form to the new working area.
            SetWindowState();
        }

        /// <summary>
        /// 设置按钮图片
        /// </summary>
        protected virtual void SetBtnIcon()
        {
            SetBtnMinIcon();
            SetBtnCloseIcon();
        }
        /// <summary>
        /// 设置最小化按钮
        /// </summary>
        private void SetBtnMinIcon()
        {
            this.btn_Min.SelectedImage = ImageHelper.GetImage(btnMinHoverIcon);
            this.btn_Min.HoverImage = ImageHelper.GetImage(btnMinHoverIcon);
            this.btn_Min.NormalImage = ImageHelper.GetImage(btnMinNormalIcon);
        }
        /// <summary>
        /// 设置关闭按钮
        /// </summary>
        private void SetBtnCloseIcon()
        {
            this.rebtnClose.SelectedImage = ImageHelper.GetImage(btnCloseHoverIcon);
            this.rebtnClose.HoverImage = ImageHelper.GetImage(btnCloseHoverIcon);
            this.rebtnClose.NormalImage = ImageHelper.GetImage(btnCloseNormalIcon);
        }
        #endregion

        protected void AddBrowserView()
        {
            this.pnl_Content.Controls.Add(browserView.View);
        }


        public virtual void InsertBrowseView(string brwsName)
        {
            CreateBrowserView(brwsName);
            AddBrowserView();
        }

        protected virtual void CreateBrowserView(string brwsName)
        {
            // A null name falls back to "Browser". The factory comes from the browser manager
            // registered in GlobalVariant.
            browserView = (GlobalVariant.GetValue<IAppBrowseManager>(Constant.GlobalObjDefine.Browser)).BrowserManager.BrowserFactory.CreateBrowser(brwsName??"Browser");
            browserView.View.BackColor = Color.White;
            browserView.View.Dock = DockStyle.Fill;
            // Messages are routed to the virtual handler, which derived forms override. The base
            // version ignores them.
            browserView.MessageReceivedEvent += BrowserView_MessageReceivedEvent;
            browserView.Init();
        }

        protected virtual void BrowserView_MessageReceivedEvent(string url, string msg)
        {
        }
        

        protected void NavigateHttpUri()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(NavigateHttpUri));
                return;
            }
            // The page is built from the browser's Name and uriAbsolutePath, so uriAbsolutePath
            // must be set before this runs.
            var http = new AnswerDeviceWebPage(browserView.Name, uriAbsolutePath);
            browserView.Navigate(http);
        }

    }
}
