/*
 * Shows a password-recovery web page inside a round-cornered panel with a dashed frame, and reacts
 * to the embedded browser's navigation events. The constructor builds the form, attaches a
 * scripting helper and navigates to a page under the configured host. Load then hooks both the
 * WinForms browser events and the underlying ActiveX events. A navigation error overlays a second
 * browser showing a local 404 page and sets errorFlag, so the overlay survives the next completed
 * navigation and is removed on the one after. A completed navigation that lands on the CAS host
 * sends the browser to the decoded service address, or refreshes it.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SHDocVw;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using TeldaRia.Core.Authenticate;
using TeldaRia.Core.Rest;
using TeldaRia.Core.Common;
using TeldaRia.Core.Control;
using TeldaRia.Core.Control.Controls.Browser;
using RestSharp;

namespace TeldaRia.View.Login
{
    public partial class FrmPassword : FrmBaseBigMsgDlg
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Replaced in AddErrorControl by a helper bound to the error browser, so after an error
        /// the helper no longer targets wbNavigate.
        /// </summary>
        private FormObjectForScriptingHelper _helper;
        /// <summary>
        /// Stays null if the cast in Load fails, and then no error or completion handlers are
        /// attached.
        /// </summary>
        private SHDocVw.WebBrowser ieWebBrowser;
        private string timerOut;

        [DllImport("gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern int CreateRoundRectRgn(int x1, int y1, int x2, int y2, int x3, int y3);

        [DllImport("user32.dll", EntryPoint = "SetWindowRgn")]
        private static extern int SetWindowRgn(IntPtr hwnd, int hRgn, bool bRedraw);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Ansi)]
        private static extern int DeleteObject(int hObject);
     
        public FrmPassword()
        {
            InitializeComponent();
           
            // Moves the close button to x=700, overriding the designer's 701.
            this.SetFormStyle();

            // Called after InitializeComponent, so the region uses the panel's final 730x404 size.
            this.SetControlRoundRectRgn(pnlContent, 5);
            this._helper = new FormObjectForScriptingHelper((Form)this, this.wbNavigate);
          
            // Falls back to a default host when the "host" setting is missing; the page path is
            // appended directly, so the host value needs a trailing slash.
            string url = ConfigAppSettingsHelper.GetInstance().GetStringValue("host", "http://www.eduhost.example/") + "findpwd/t_index_v4.jsp";
            Trace.WriteLine(string.Format("跳转页面-{0}", url));

            wbNavigate.Navigate(url);
            this.TopMost = true;
        }
      
        private void FrmPassword_Load(object sender, EventArgs e)
        {
            wbNavigate.Navigated += this_Navigated;
            wbNavigate.Navigating += this_Navigating;
            // The ActiveX object exposes NavigateError and NavigateComplete2, which the WinForms
            // wrapper does not raise.
            ieWebBrowser = wbNavigate.ActiveXInstance as SHDocVw.WebBrowser;
            if (ieWebBrowser == null)
                return;
            ieWebBrowser.NavigateError += iethis_NavigateError;
            ieWebBrowser.NavigateComplete2 += ieWebBrowser_NavigateComplete2;
        }

        private void SetFormStyle()
        {
            pbxClose.Location = new Point(700, 12);
        }

        private void DrawDashedLine()
        {
            var g = pnlContent.CreateGraphics();
            // Inset by 6 px on each side, matching wbNavigate at (6,6): the panel is 730 wide, and
            // 730-12=718 is the browser's width, so the frame runs around the browser.
            var rect = new Rectangle(new Point(6, 6), new Size(pnlContent.Width - 12, pnlContent.Height - 12));
            Pen pen = new Pen(ColorTranslator.FromHtml("#5db3ab"),2);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
            g.DrawRectangle(pen, rect);
            pen.Dispose();
            g.Dispose();
        }

        private void this_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            logger.DebugFormat("导航执行->{0}", (object)e.Url);
        }

        private void this_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            logger.DebugFormat("导航开始->{0}", (object)e.Url);
            timerOut = e.TargetFrameName;
        }
        private void iethis_NavigateError(object pDisp, ref object URL, ref object Frame, ref object StatusCode, ref bool Cancel)
        {
            logger.DebugFormat("导航错误->frames{0}加载页面{1}:{2}", Frame, URL, StatusCode);
   
            // This status code is ignored: no error page is shown and errorFlag is left unchanged.
            if (StatusCode.ToString() == "-2146697191")
                return;
          
            if (wbNavigate.Parent == null)
                return;
            this.AddErrorControl(wbNavigate.Parent);
            
            // Makes the next RemoveErrorHandler(Uri) call skip removal and only clear the flag.
            errorFlag = true;
        }
        private void ieWebBrowser_NavigateComplete2(object pDisp, ref object URL)
        {
            logger.DebugFormat("导航完成->{0}", URL.ToString());
            var uri = new Uri(URL.ToString());
            // The returned bool is ignored, so error removal runs whether or not a CAS redirect
            // was started.
            this.TimeoutHandler(uri);

            this.RemoveErrorHandler(uri);
        }

        private bool errorFlag = false;

        /// <summary>
        /// Example: an error followed by one completion keeps the overlay and resets the flag; a
        /// second completion then removes the overlay.
        /// </summary>
        private void RemoveErrorHandler(Uri uri)
        {
            if (!errorFlag)
            {
                RemoveErrorHandler();
            }
            errorFlag = false;
        }
        private void RemoveErrorHandler()
        {
            Control ctrl = FindErrorControl(wbNavigate.Parent);
            if (ctrl != null)
            {
                ctrl.Visible = false;
                wbNavigate.Parent.Controls.Remove(ctrl);
            }
        }

        private void AddErrorControl(Control ctrlParent)
        {
            // Reuses an existing "error" child, so repeated errors do not stack overlays; only a
            // newly created overlay loads the 404 page.
            var web = FindErrorControl(ctrlParent) as System.Windows.Forms.WebBrowser;
            if (web == null)
            {
                web = new System.Windows.Forms.WebBrowser();
                web.Location = wbNavigate.Location;
                web.Width = wbNavigate.Width;
                web.Height = wbNavigate.Height;
                web.Dock = wbNavigate.Dock;
                web.Anchor = wbNavigate.Anchor;
                web.Name = "error";
                web.Visible = true;
                ctrlParent.Controls.Add(web);
                 _helper = new FormObjectForScriptingHelper((Form)this, web);

                // Resolves to error\404.html under the application's base directory.
                string url = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"error", "404.html");
                web.Navigate(url);  
            }
            web.Visible = true;
            web.BringToFront();
        }

        private Control FindErrorControl(Control ctrlParent)
        {
            if (ctrlParent != null)
            {
                foreach (Control ctrl in ctrlParent.Controls)
                {
                    // Matches by Name only, and the first match wins.
                    if (ctrl.Name == "error")
                        return ctrl;
                }
            }

            return null;

        }
        private bool TimeoutHandler(Uri uri)
        {
            if (IsCasUri(uri))
            {
                if (IsCasUri(wbNavigate.Url))
                {
                    // Strips only the literal "?service=" text, so any other query parameters stay
                    // in the result; UrlDecode then turns escapes such as %2F back into "/".
                    var service = wbNavigate.Url.Query.Replace("?service=", "");
                    service = HttpUtility.UrlDecode(service);
                    wbNavigate.Navigate(service);
                }
                else
                    wbNavigate.Refresh();

                return true;
            }
            else
            {
                timerOut = null;
            }

            return false;
        }
        private bool IsCasUri(Uri uri)
        {
            // With no CAS address set, no navigation counts as a CAS redirect.
            if (WebClient.CasUri == null)
            {
                return false;
            }
            // Compares hosts only; scheme, port and path are ignored.
            return uri.Host == WebClient.CasUri.Host;
        }
        /// <summary>
        /// 设置控件圆角
        /// </summary>
        /// <param name="control">要更改的控件</param>
        /// <param name="rgnRadius">圆角大小(像素)</param>
        private void SetControlRoundRectRgn(Control control,int rgnRadius)
        {
            int hRgn = 0;
            // Uses Width+1 and Height+1 because the region excludes its right and bottom edges;
            // rgnRadius serves as both the corner ellipse's width and height.
            hRgn = Win32.CreateRoundRectRgn(0, 0, control.Width + 1, control.Height + 1, rgnRadius, rgnRadius); 
            Win32.SetWindowRgn(control.Handle, hRgn, true);
            Win32.DeleteObject(hRgn);
        }

      
        private void pnlContent_Paint(object sender, PaintEventArgs e)
        {
            // Draws the frame on each paint through its own Graphics from CreateGraphics, not
            // e.Graphics.
            DrawDashedLine();
        }
    }
}
