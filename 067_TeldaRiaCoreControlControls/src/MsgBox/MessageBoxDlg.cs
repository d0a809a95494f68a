/*
 * Shows a semi-transparent, topmost replacement for the standard message box. InitialData hides
 * all three buttons, then shows and places the subset that the MessageBoxButtons value asks for,
 * gives each one its DialogResult, hooks a Paint handler that draws a curved bottom corner on the
 * outer buttons, and picks the icon. Clicking a button copies its DialogResult onto the form,
 * which ends ShowDialog with that result. The static Show method runs this whole sequence and
 * disposes the form afterwards. InitialLinkData layers an optional link label on top of a Yes/No
 * setup.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using TeldaRia.Core.Common.ResourceManager;

namespace TeldaRia.Core.Control.Controls.MsgBox
{
    public partial class MessageBoxDlg : FrmVFourDlg
    {

        public MessageBoxDlg()
        {
            InitializeComponent();
            // The whole form, buttons included, is drawn 85% opaque.
            Opacity = 0.85;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Keeps the dialog above other top-level windows while it is open.
            TopMost = true;
        }

        public void InitialData(string msg, string title, MessageBoxButtons btn, MessageBoxDlgIcon icon,bool btnCloseVisible=true)
        {
            // Every case below re-shows only the buttons it needs, so for a button value that
            // matches no case, all three stay hidden.
            btn1.Visible = false;
            btn2.Visible = false;
            btn3.Visible = false;
            // Handlers are added on each call, so calling InitialData twice makes every click and
            // paint handler run twice. The designer leaves each DialogResult as None, so btn_Click
            // sees only the values assigned below.
            btn1.Click += new EventHandler(btn_Click);
            btn2.Click += new EventHandler(btn_Click);
            btn3.Click += new EventHandler(btn_Click);
            this.pbxClose.Visible = btnCloseVisible;
            btn3.ForeColor = btn2.ForeColor = btn1.ForeColor = Color.White;
            lblMsg.Text = msg;
            this.Text = title;
            // Measured from the form's outer height, so the 32-px buttons sit 55 px above the
            // bottom edge and leave 23 px below them.
            int btnTop = this.Height - 55;
            int btnHeight = 32;

            switch (btn)
            {
                case MessageBoxButtons.OK:
                    {
                        btn1.Text = "确定";
                        btn1.DialogResult = System.Windows.Forms.DialogResult.OK;
                        btn1.Visible = true;

                        btn1.Size = new Size(86, btnHeight);
                        // A single 86-px button at x=137 is centred on the 360-px client width:
                        // 137 + 43 = 180.
                        btn1.Location = new Point(137, btnTop);
                        btn1.Paint += (s, e) => { DrawBtn(btn1, e, 1); };
                    }
                    break;
                case MessageBoxButtons.OKCancel:
                    {
                        btn1.Text = "确定";
                        btn1.DialogResult = System.Windows.Forms.DialogResult.OK;
                        btn1.Visible = true;

                        btn1.Size = new Size(86, btnHeight);
                        // The two 86-px buttons at x=88 and x=187 span 88 to 273 with a 13-px gap,
                        // centred near x=180.
                        btn1.Location = new Point(88, btnTop);
                        // leftRight 0 gives the left button a bottom-left corner curve, and 1
                        // gives the right button a bottom-right curve.
                        btn1.Paint += (s, e) => { DrawBtn(btn1, e, 0); };

                        btn3.Text = "取消";
                        btn3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        btn3.Visible = true;

                        btn3.Size = new Size(86, btnHeight);
                        btn3.Location = new Point(187, btnTop);
                        btn3.Paint += (s, e) => { DrawBtn(btn3, e, 1); };
                    }
                    break;
                case MessageBoxButtons.YesNo:
                    {
                        btn1.Text = "是";
                        btn1.DialogResult = System.Windows.Forms.DialogResult.Yes;
                        btn1.Visible = true;

                        btn1.Size = new Size(86, btnHeight);
                        btn1.Location = new Point(88, btnTop);
                        btn1.Paint += (s, e) => { DrawBtn(btn1, e, 1); };

                        btn2.Text = "否";
                        btn2.DialogResult = System.Windows.Forms.DialogResult.No;
                        btn2.Visible = true;

                        btn2.Size = new Size(86, btnHeight);
                        btn2.Location = new Point(187, btnTop);
                        btn2.Paint += (s, e) => { DrawBtn(btn2, e, 1); };
                    }
                    break;
                case MessageBoxButtons.YesNoCancel:
                    {
                        btn1.Text = "是";
                        btn1.DialogResult = System.Windows.Forms.DialogResult.Yes;
                        btn1.Visible = true;

                        // Widths 119, 118 and 119 at x=1, 121 and 240 tile the row from 1 to 359
                        // with 1-px gaps. The middle button gets no Paint handler because it has
                        // no outer corner.
                        btn1.Size = new Size(119, btnHeight);
                        btn1.Location = new Point(1, btnTop);
                        btn1.Paint += (s, e) => { DrawBtn(btn1, e, 0); };

                        btn2.Text = "否";
                        btn2.DialogResult = System.Windows.Forms.DialogResult.No;
                        btn2.Visible = true;

                        btn2.Size = new Size(118, btnHeight);
                        btn2.Location = new Point(121, btnTop);

                        btn3.Text = "取消";
                        btn3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        btn3.Visible = true;

                        btn3.Size = new Size(119, btnHeight);
                        btn3.Location = new Point(240, btnTop);
                        btn3.Paint += (s, e) => { DrawBtn(btn3, e, 1); };

                    }
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    {
                        btn1.Text = "中止";
                        btn1.DialogResult = System.Windows.Forms.DialogResult.Abort;
                        btn1.Visible = true;

                        btn1.Size = new Size(119, btnHeight);
                        btn1.Location = new Point(1, btnTop);
                        btn1.Paint += (s, e) => { DrawBtn(btn1, e, 0); };

                        btn2.Text = "重试";
                        btn2.DialogResult = System.Windows.Forms.DialogResult.Retry;
                        btn2.Visible = true;

                        btn2.Size = new Size(118, btnHeight);
                        btn2.Location = new Point(121, btnTop);

                        btn3.Text = "忽略";
                        btn3.DialogResult = System.Windows.Forms.DialogResult.Ignore;
                        btn3.Visible = true;

                        btn3.Size = new Size(119, btnHeight);
                        btn3.Location = new Point(240, btnTop);
                        btn3.Paint += (s, e) => { DrawBtn(btn3, e, 1); };

                    }
                    break;
                case MessageBoxButtons.RetryCancel:
                    {
                        btn1.Text = "重试";
                        btn1.DialogResult = System.Windows.Forms.DialogResult.Retry;
                        btn1.Visible = true;

                        btn1.Size = new Size(86, btnHeight);
                        btn1.Location = new Point(88, btnTop);
                        btn1.Paint += (s, e) => { DrawBtn(btn1, e, 0); };

                        btn3.Text = "取消";
                        btn3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        btn3.Visible = true;

                        btn3.Size = new Size(86, btnHeight);
                        btn3.Location = new Point(187, btnTop);
                        btn3.Paint += (s, e) => { DrawBtn(btn3, e, 1); };
                    }
                    break;
            }
            // Question and Asterisk set no image, so pbxShowImg keeps whatever it had; from the
            // designer that is none. Show's default icon is Asterisk, so a default dialog has no
            // icon.
            switch (icon)
            {
                case MessageBoxDlgIcon.Error:      //错误提示
                    pbxShowImg.Image = ImageResource.Login_error;
                    break;
                case MessageBoxDlgIcon.Warning:    //警告提示,
                    pbxShowImg.Image = ImageResource.Login_warning;
                    break;
                
                case MessageBoxDlgIcon.Question:   //疑问提示,
                    break;
                case MessageBoxDlgIcon.Asterisk:   //信息提示,
                    break;
                case MessageBoxDlgIcon.OK:
                    pbxShowImg.Image = ImageResource.Login_right;//对号图标
                    break;
                default:
                    pbxShowImg.Image = ImageResource.Login_right;//对号图标
                    break;
            }
        }
        /// <summary>
        /// Collects the corner points chosen by leftRight and draws one smooth curve through them
        /// in a light colour. Case 2 appends the left corner after the right one, so the single
        /// curve also runs along the bottom edge between them.
        /// </summary>
        private void DrawBtn(PictureButton picBtn, System.Windows.Forms.PaintEventArgs e, int leftRight)
        {
            var cl = new List<Point>();

            int w = picBtn.Width;
            int h = picBtn.Height;
            switch (leftRight)
            {
                case 0:
                    {
                        LeftBottomPoint(cl, h);
                    }
                    break;
                case 1:
                    {
                        RightBottomPoint(cl, w, h);
                    }
                    break;
                case 2:
                    {
                        RightBottomPoint(cl, w, h);
                        LeftBottomPoint(cl, h);
                    }
                    break;

            }
            Point[] ps = cl.ToArray();
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
            e.Graphics.DrawCurve(new System.Drawing.Pen(System.Drawing.Color.FromArgb(226, 217, 212), 1), ps);
        }

        /// <summary>
        /// Steps in a staircase from (w, h-5) to (w-5, h) to round the bottom-right corner. Points
        /// at x=w or y=h lie one pixel outside the control and are clipped.
        /// </summary>
        private static void RightBottomPoint(List<Point> list, int width, int height)
        {
            list.Add(new Point(width, height - 5));
            list.Add(new Point(width - 1, height - 5));
            list.Add(new Point(width - 1, height - 3));
            list.Add(new Point(width - 2, height - 3));
            list.Add(new Point(width - 2, height - 2));
            list.Add(new Point(width - 3, height - 2));
            list.Add(new Point(width - 3, height - 1));
            list.Add(new Point(width - 5, height - 1));
            list.Add(new Point(width - 5, height));
        }

        /// <summary>
        /// Mirrors RightBottomPoint, running from (4, h) to (-1, h-5).
        /// </summary>
        private static void LeftBottomPoint(List<Point> list, int height)
        {
            list.Add(new Point(4, height));
            list.Add(new Point(4, height - 1));
            list.Add(new Point(2, height - 1));
            list.Add(new Point(2, height - 2));
            list.Add(new Point(1, height - 2));
            list.Add(new Point(1, height - 3));
            list.Add(new Point(0, height - 3));
            list.Add(new Point(0, height - 5));
            list.Add(new Point(-1, height - 5));
        }

        /// <summary>
        /// Only YesNo runs InitialData, with the Warning icon, and then replaces the two captions.
        /// Every other type leaves the buttons, message and title as the designer set them before
        /// the link is configured.
        /// </summary>
        public void InitialLinkData(string msg, string title, string btn1Text, string btn2Text, string linkText, Point linkPoint, MessageBoxButtons type)
        {
            switch (type)
            {
                case MessageBoxButtons.YesNo:
                    {
                        InitialData(msg, title, MessageBoxButtons.YesNo, MessageBoxDlgIcon.Warning);
                        btn1.Text = btn1Text;
                        btn2.Text = btn2Text;
                    }
                    break;
                case MessageBoxButtons.OK:
                    break;
                case MessageBoxButtons.OKCancel:
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    break;
                case MessageBoxButtons.YesNoCancel:
                    break;
                case MessageBoxButtons.RetryCancel:
                    break;
                
            }
            lblink.Text = linkText;
            lblink.Visible = true;
            lblink.Location = linkPoint;
            lblink.ForeColor = System.Drawing.ColorTranslator.FromHtml("#ffa000");
            lblink.LinkColor = Color.FromArgb(0, 102, 204);
            // A zero-length LinkArea marks no characters as link text.
            lblink.LinkArea = new LinkArea(0, 0);
            lblink.LinkBehavior = LinkBehavior.NeverUnderline;
            // Brings the link above lblMsg, which overlaps its area in the panel.
            lblink.BringToFront();
        }

        public event EventHandler LinkClickEvent;
        /// <summary>
        /// Forwards the click to LinkClickEvent subscribers with the link label as sender; when
        /// nobody has subscribed, nothing is raised.
        /// </summary>
        private void lblink_Click(object sender, EventArgs e)
        {
            if (LinkClickEvent != null)
            {
                LinkClickEvent(sender, e);
            }
        }
        /// <summary>
        /// Draws a two-tone divider: a pale blue line at y=0 and a near-white line at y=1. Both
        /// span the form's width rather than the sender's.
        /// </summary>
        private void pnlSpliter_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(System.Drawing.Color.FromArgb(208, 234, 249)))
            {
                e.Graphics.DrawLine(pen, 0, 0, this.Width, 0);
            }
            using (Pen pen = new Pen(System.Drawing.Color.FromArgb(252, 253, 255)))
            {
                e.Graphics.DrawLine(pen, 0, 1, this.Width, 1);
            }
        }

        public void SetMessageFont(Font font)
        {
            lblMsg.Font = font;
        }

        /// <summary>
        /// Shows the message modally, centred on the screen; by default a plain OK dialog.
        /// </summary>
        public static DialogResult Show(string msg, string title = "提示", MessageBoxButtons btn = MessageBoxButtons.OK, MessageBoxDlgIcon icon = MessageBoxDlgIcon.Asterisk)
        {
            // The using block disposes the form once ShowDialog returns. StartPosition replaces
            // the designer's CenterParent before the form is shown, so the dialog opens centred on
            // the screen.
            using (var dlg = new MessageBoxDlg())
            {
                dlg.InitialData(msg, title, btn, icon);
                dlg.StartPosition = FormStartPosition.CenterScreen;
                return dlg.ShowDialog();
            }
        }

        #region 窗体按钮响应事件
        /// <summary>
        /// Assigning a value other than None to a modal form's DialogResult closes it, and
        /// ShowDialog then returns that value.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            PictureButton pb = sender as PictureButton;
            DialogResult = pb.DialogResult;
        }

        /// <summary>
        /// The hover colour is reset to white by MouseLeave and again by each InitialData call.
        /// </summary>
        private void btn_MouseMove(object sender, MouseEventArgs e)
        {
            (sender as PictureButton).ForeColor = System.Drawing.Color.Orange;
        }

        private void btn_MouseLeave(object sender, EventArgs e)
        {
            (sender as PictureButton).ForeColor = Color.White;
        }

        private void btn_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void btn_MouseUp(object sender, MouseEventArgs e)
        {

        }
        #endregion
    }
}
