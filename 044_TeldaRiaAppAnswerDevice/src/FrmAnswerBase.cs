/*
 * A borderless answering window that spans the primary screen's working-area width and sits at the
 * bottom of the work area, with its height grown from the current class's student count. The
 * constructor runs the designer layout, then SetWindowState to size and place the window, then
 * InitFrm to lay out a 40-pixel grey bottom bar. That bar holds the tip label, the submitted and
 * total count labels, a custom-painted rounded stop button, and the minimise and close buttons.
 * Minimising shows one static FrmFloat owned by the current window, and any size change hides it.
 * Subclasses can override the three click handlers and write lbSubmitNumber.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TeldaRia.Core.Common;
using TeldaRia.Core.Control.Controls.Button;
using TeldaRia.Core.Control.Controls.CustomLabel;
using TeldaRia.Core.Common.WindowsSdk;

namespace TeldaRia.App.AnswerDevice
{
    public partial class FrmAnswerBase : System.Windows.Forms.Form
    {
        /// <summary>
        /// 截图地址
        /// </summary>
        public string CaptureImagePath { protected get; set; }

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmAnswerBase()
        {
            InitializeComponent();
            // SetWindowState must run before InitFrm, because InitFrm places the bar and stop
            // button from the Width and Height set here.
            this.SetWindowState();
            this.InitFrm();
            this.SizeChanged += FrmAnswerBase_SizeChanged;
        }

        /// <summary>
        /// Restoring from minimised changes the size, so this hides the float window again;
        /// minimising also fires it, but btnMin_Click calls Show afterwards.
        /// </summary>
        void FrmAnswerBase_SizeChanged(object sender, EventArgs e)
        {
            if (frmFloat != null)
            {
                frmFloat.Hide();
            }
        }

        #endregion 构造函数

        #region 页面初始化

        /// <summary>
        /// This one grey fills the bottom bar, its buttons and its labels, so changing it recolours
        /// the whole bar together.
        /// </summary>
        readonly Color bottomBackColor = ColorTranslator.FromHtml("#b6b6b6");
        /// <summary>
        /// 页面初始化
        /// </summary>
        private void InitFrm()
        {
            this.Opacity = 0.98;
            this.Icon = TeldaRia.Core.Common.ResourceManager.ImageResource.ApplicationIco;

            pnBottom.Width = this.Width;
            // The bar shrinks from its designer height of 100 to 40 and is pinned to the bottom
            // edge; pnBottom_Paint fills exactly 40 pixels, so the two heights must stay equal.
            pnBottom.Height = 40;
            this.pnBottom.Location = new Point(0, this.Height - pnBottom.Height);

            //按钮
            btnClose.Cursor = Cursors.Hand;
            btnMin.Cursor = Cursors.Hand;
            btnClose.BackColor = bottomBackColor;
            btnMin.BackColor = bottomBackColor;
            this.btnClose.BackgroundImage = ImageHelper.GetImage("AnswerDevice/close.png");
            this.btnMin.BackgroundImage = ImageHelper.GetImage("AnswerDevice/min.png");
            btnClose.Text = string.Empty;
            btnMin.Text = string.Empty;
            // Close sits 39 pixels from the right edge and minimise 44 pixels left of it; with a
            // 24-pixel button in a 40-pixel bar, Y = (40 - 24) / 2 = 8.
            btnClose.Location = new Point(pnBottom.Width - 39, (pnBottom.Height - btnClose.Height) / 2);
            btnMin.Location = new Point(btnClose.Location.X - 44, (pnBottom.Height - btnClose.Height) / 2);

            //结束作答按钮
            this.btnStopAnswer.Location = new Point((this.Width - btnStopAnswer.Width) / 2, (pnBottom.Height - btnStopAnswer.Height) / 2);
            this.btnStopAnswer.ForeColor = Color.White;
            this.btnStopAnswer.BackColor = bottomBackColor;
            this.btnStopAnswer.Cursor = Cursors.Hand;
            
            //提示Lable
            this.lbTips.BackColor = bottomBackColor;
            this.lbTips.ForeColor = ColorTranslator.FromHtml("#333333");
            // Labels chain left to right: the tips label at x=50, the submitted count 5 pixels
            // after it, and the total count overlapping the submitted count by 4 pixels, so "0/"
            // and "30人" read as one fraction.
            this.lbTips.Location = new Point(50, (pnBottom.Height - lbTips.Height) / 2);
            //提交人数
            lbSubmitNumber.Location = new Point(lbTips.Location.X + lbTips.Width + 5, (pnBottom.Height - lbSubmitNumber.Height) / 2);
            lbSubmitNumber.BackColor = bottomBackColor;

            //应答总人数
            lbSumNumber.Location = new Point(lbSubmitNumber.Location.X + lbSubmitNumber.Width - 4, lbSubmitNumber.Location.Y);
            lbSumNumber.BackColor = bottomBackColor;
            // The total is the class student count plus "人", e.g. 30 students gives "30人".
            this.lbSumNumber.Text = GlobalVariant.CurrentClass.studentList.Count.ToString() + "人";
        }
        #endregion 页面初始化

        #region 结束作答点击事件-对外暴露方法

        /// <summary>
        /// 结束作答点击事件-对外暴露方法
        /// </summary>
        public void TriggerStopAnswerClick()
        {
            // Marshals to the UI thread and raises Click on the stop button, so a subclass
            // override of btnStopAnswer_Click runs as if the user clicked.
            this.Invoke(new Action(() => {
                this.InvokeOnClick(btnStopAnswer, null);
            }));
        }

        #endregion
        protected void SetWindowState()
        {
            // When called from another thread, it re-enters itself on the UI thread and stops.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(SetWindowState));
                return;
            }
            this.StartPosition = FormStartPosition.Manual;
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;

            //底部可显示人数计算
            int showOnShowRowSum = (this.Width - 98) / 129;
            //应该显示班级总行数
            int showAllRowSum = (int)(Math.Ceiling(GlobalVariant.CurrentClass.studentList.Count * 1.0f / showOnShowRowSum));

            // Row width allows (Width - 98) / 129 students; for example, a width of 1920 gives 14
            // per row. Forty students then need 3 rows, giving a height of 232, and 50 students
            // need 4 rows, giving 284; fewer than 3 rows makes the window shorter than 232.
            this.Height = 232 + (showAllRowSum - 3) * 52;

            // Places the window at the left edge with its bottom on the bottom of the working
            // area.
            this.Location = new Point(0, System.Windows.Forms.SystemInformation.WorkingArea.Height - this.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            //设置字体呈现的质量为高质量
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            Graphics graphics = e.Graphics;
            // The 2-pixel pen is centred on the form's outer edge, so part of the stroke falls
            // outside the client area.
            Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
            Pen borderPen = new Pen(new SolidBrush(ColorTranslator.FromHtml("#b5b5b5")), 2f);
            graphics.DrawRectangle(borderPen, rect);
            borderPen.Dispose();
        }


        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private static FrmFloat frmFloat;
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void btnMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
            // The field is static and shared by every instance, so it is rebuilt when absent or
            // when its owner was cleared.
            if (frmFloat == null||frmFloat.Owner==null)
            {
                frmFloat = new FrmFloat();
                frmFloat.Owner = this;
            }
            // If the float belongs to another answering window, it is closed and recreated for
            // this one.
            if (frmFloat.Owner.Handle != this.Handle)
            {
                frmFloat.Close();
                frmFloat = new FrmFloat();
                frmFloat.Owner = this;
            }
            frmFloat.ShowInTaskbar = false;
            frmFloat.Show();
            frmFloat.TopMost = true;

        }

        /// <summary>
        /// 结束作答
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void btnStopAnswer_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 绘制结束作答按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStopAnswer_Paint(object sender, PaintEventArgs e)
        {
            // Clears the designer text so only the DrawString label below shows; later paints set
            // the same empty value.
            btnStopAnswer.Text = string.Empty;
            int halfWidth = 36;
            int btnHeight = 36;
            int btnWidth = 126;
            int r = 18;
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            Pen borderPen = new Pen(new SolidBrush(bottomBackColor), 1f);
            Rectangle leftRect = new Rectangle(0, 0, halfWidth, btnHeight);
            Rectangle rightRect = new Rectangle(btnWidth - halfWidth, 0, halfWidth, btnHeight);
            Graphics graphic = e.Graphics;
            graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            graphic.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // Builds a pill shape: a left half-circle from 90 to 270 degrees in a 36x36 square,
            // the top edge, a right half-circle starting at x=126-36=90, and the bottom edge. The
            // radius of 18 equals half the height.
            gp.AddArc(leftRect, 90, 180);
            gp.AddLine(new Point(r, 0), new Point(btnWidth - r, 0));
            gp.AddArc(rightRect, 270, 180);
            gp.AddLine(new Point(r, btnHeight), new Point(btnWidth - r, btnHeight));

            graphic.FillPath(new SolidBrush(ColorTranslator.FromHtml("#f89009")), gp);
            // Centres the four characters: X = (126 - 18*4) / 2 = 27 and Y = (36 - 25) / 2 = 5.5.
            graphic.DrawString("结束作答", new System.Drawing.Font("微软雅黑", 18, FontStyle.Regular, GraphicsUnit.Pixel), Brushes.White, new PointF((btnStopAnswer.Width * 1.0f - btnStopAnswer.Font.Size * 4) / 2, (btnStopAnswer.Height * 1.0f - 12.5f * 2) / 2));
            // The button region is set to the pill only on the first paint, so later paints keep
            // it and clicks on the cut-off corners miss the button.
            if (btnStopAnswer.Region == null)
            {
                btnStopAnswer.Region = new Region(gp);
            }
        }

        private void pnBottom_Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            // Fills only the top 40 pixels, matching the bar height set in InitFrm.
            Rectangle rect = new Rectangle(0, 0, pnBottom.Width, 40);
           g.FillRectangle(new SolidBrush(bottomBackColor), rect);           
        }

        private void FrmAnswerBase_Load(object sender, EventArgs e)
        {
            //窗体顶置前方
            if (this.IsHandleCreated)
            {
                // Brings the window in front of other applications once its handle exists.
                WinApi.SetForegroundWindow(this.Handle);
            }
        }

    }
}
