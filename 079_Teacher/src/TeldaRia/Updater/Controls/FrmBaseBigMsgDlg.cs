/*
 * Provides a borderless, topmost dialog base form that paints its own header band, black title
 * text and optional cut-corner outline, and can be dragged by pressing the left button on the
 * form's own surface. On load, outside design mode, it sets the close and splitter images and
 * hooks cursor handlers on the icon button, which are unhooked again when the form is disposed.
 * Size changes keep the close box and splitter pinned to the right edge. A left-button press arms
 * a flag that the next mouse move turns into a system move command, and SetShowAsControl turns
 * that dragging off and hides the close box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using TeldaRia.Updater.Common;

namespace TeldaRia.Updater.Controls
{
	public partial class FrmBaseBigMsgDlg : Form
	{
		/// <summary>
		/// Logger for this declaring type; OnPaint's catch block writes paint failures to it.
		/// </summary>
		readonly ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		Color topColor = Color.Gray;
        /// <summary>
        /// Both constructors overwrite this before InitializeComponent runs; the parameterless one
        /// sets true, which matches the DefaultValue shown to the designer.
        /// </summary>
        private bool isDefaultCloseImage = false;

		[Category("自定义属性"), Description("窗体顶部颜色")]
		public Color TopColor
		{
			get
			{
				return topColor;
			}
			set
			{
				topColor = value;
			}
		}

		[Category("自定义属性"), Description("是否设置圆角"), DefaultValue(false)]
		public bool IsRegion { get; set; }

		/// <summary>
		/// 描边属性
		/// </summary>
		[Category("自定义属性"), Description("窗体是否描边"), DefaultValue(false)]
		public bool IsStroke { get; set; }

		/// <summary>
		/// 描边颜色
		/// </summary>
		[Category("自定义属性"), Description("窗体描边颜色")]
		public Color StrokeColor { get; set; }

		int strokeWidth = 1;

		/// <summary>
		/// 描边宽度
		/// </summary>
		[Category("自定义属性"), Description("窗体描边宽度,单位:像素"), DefaultValue(1)]
		public int StrokeWidth
		{
			get
			{
				return strokeWidth;
			}
			set
			{
				strokeWidth = value;

				this.Invalidate();
			}
		}

        [Category("自定义属性"), Description("关闭按钮是否使用默认图标"), DefaultValue(true)]
        public bool IsDefaultCloseImage
        {
            get
            {
                return isDefaultCloseImage;
            }
            set
            {
                isDefaultCloseImage = value;
            }
        }

		/// <summary>
		/// One-shot drag trigger: set by a left-button press, cleared by the next mouse move or by
		/// releasing the left button.
		/// </summary>
		bool isMouseDown = false;

		/// <summary>
		/// Once true, OnMouseDown returns early, so the form can no longer be dragged.
		/// </summary>
		bool ShowAsControl = false;

		public FrmBaseBigMsgDlg(bool isDefaultCloseImage)
		{
            // Stored before InitializeComponent and read later by InitailImag during OnLoad.
            this.isDefaultCloseImage = isDefaultCloseImage;    
			this.InitializeComponent();
			this.TopMost = true;
		}

        public FrmBaseBigMsgDlg()
        {
            this.isDefaultCloseImage = true;
            this.InitializeComponent();
            this.TopMost = true;
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // Skipped in the designer, so design view neither loads resource images nor attaches
            // handlers.
            if (!this.DesignMode)
            {
                InitailImag();

                AddIcoEvent();
                // Pairs with AddIcoEvent so the icon button's handlers are detached when the form
                // is disposed.
                this.Disposed += FrmBaseBigMsgDlg_Disposed;
            }

            // Same top offset that OnSizeChanged uses, so the close box sits at y = 15 whether or
            // not a resize has happened yet.
            this.pbxClose.Top = 15;
		}

        void FrmBaseBigMsgDlg_Disposed(object sender, EventArgs e)
        {
            RemoveIcoEvent();
        }

        public const int CS_DropSHADOW = 131072;
        public const int GCL_STYLE = -26;
      
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="ReleaseCapture")]
		public static extern bool ReleaseCapture();
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="SendMessage")]
		public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

		/// <summary>
		/// SC_MOVE + HTCAPTION gives 0xF012, a move command that Windows treats as started from the
		/// caption, so the window follows the mouse until the button is released.
		/// </summary>
		public const int WM_SYSCOMMAND = 0x0112;
		public const int SC_MOVE = 0xF010;
		public const int HTCAPTION = 0x0002;


		/// <summary>
		/// 界面绘制
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			try
			{
				// Only negative sizes bail out; a zero-sized form still runs the drawing code.
				if (this.Width < 0 || this.Height < 0)
				{
					return;
				}

				e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;

				//圆角
				if (IsRegion)
				{
					// When IsRegion is set, the window region is rebuilt on every paint, so
					// resizing clips the new size to the cut-corner shape.
					System.Drawing.Drawing2D.GraphicsPath path = CreatePath(this.Width, this.Height);
					this.Region = new Region(path);
				}

				//描边
				if (IsStroke)
				{
					// Traces the same polygon as the region, drawn with StrokeColor at StrokeWidth
					// pixels.
					System.Drawing.Drawing2D.GraphicsPath path1 = CreatePath(this.Width, this.Height);

					using (Pen pen = new Pen(this.StrokeColor, (float)this.StrokeWidth))
					{
						e.Graphics.DrawPath(pen, path1);
					}

                    
				}

				// Starts at (-1,-1) and is Width+2 wide, so the band overlaps every edge; with
				// both gradient colours equal to TopColor it is a solid fill over the top 43 pixel
				// rows.
				Rectangle rect = new Rectangle(-1, -1, this.Width + 2, 44);
				using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, TopColor, TopColor, 90f))
				{
					e.Graphics.FillRectangle(brush, rect);
				}

				// The title is always drawn black at (15,10), whatever ForeColor is set to; after
				// SetShowAsControl, Text is empty, so nothing shows.
				Font font = new Font("微软雅黑", 14, FontStyle.Regular);
				using (Brush brushR = new SolidBrush(Color.FromArgb(0, 0, 0)))
				{
					//画字符串中指定的字体类型、格式及大小
					e.Graphics.DrawString(this.Text, font, brushR, new PointF(15, 10));
				}


            }
			catch (Exception ex)
			{
				// Paint errors are logged and swallowed, so a failed paint does not take the form
				// down.
				_logger.ErrorFormat("{0}-{1}", ex.Message, ex.StackTrace);
			}
		}





		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (isMouseDown)
			{
				// Releases the capture Windows gives on button-down, then passes the drag to the
				// system move loop; the flag reset means each press starts at most one move.
				ReleaseCapture();
				SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
				isMouseDown = false;
			}
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A maximized form ignores presses, so it cannot be dragged.
			if (this.WindowState == FormWindowState.Maximized)
            {

            }
			else
			{
				if(ShowAsControl == true)
				{
					return;
				}

				if (e.Button == MouseButtons.Left)
				{
					isMouseDown = true;
				}
			}
		}

		/// <summary>
		/// 设置模式为嵌入模式(相当于UserControl)
		/// </summary>
		public void SetShowAsControl()
		{
			this.pbxClose.Visible = false;
			this.Text = "";
			this.ShowAsControl = true;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
			{
				isMouseDown = false;
			}
		}

		/// <summary>
		/// 创建切角矩形
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		private static System.Drawing.Drawing2D.GraphicsPath CreatePath(int width, int height)
		{
			// Builds a 36-point polygon, 9 stair-step points per corner, cutting each corner 5
			// pixels deep. With width 298 the top edge runs from (5,0) to (293,0), and the polygon
			// closes from (0,height-5) back to (0,5).
			List<Point> listPoints = new List<Point>();

			//第一个角
			listPoints.Add(new Point(0, 5));
			listPoints.Add(new Point(1, 5));
			listPoints.Add(new Point(1, 3));
			listPoints.Add(new Point(2, 3));
			listPoints.Add(new Point(2, 2));
			listPoints.Add(new Point(3, 2));
			listPoints.Add(new Point(3, 1));
			listPoints.Add(new Point(5, 1));
			listPoints.Add(new Point(5, 0));

			//第二个角
			listPoints.Add(new Point(width - 5, 0));
			listPoints.Add(new Point(width - 5, 1));
			listPoints.Add(new Point(width - 3, 1));
			listPoints.Add(new Point(width - 3, 2));
			listPoints.Add(new Point(width - 2, 2));
			listPoints.Add(new Point(width - 2, 3));
			listPoints.Add(new Point(width - 1, 3));
			listPoints.Add(new Point(width - 1, 5));
			listPoints.Add(new Point(width, 5));

			//第三个角
			listPoints.Add(new Point(width, height - 5));
			listPoints.Add(new Point(width - 1, height - 5));
			listPoints.Add(new Point(width - 1, height - 3));
			listPoints.Add(new Point(width - 2, height - 3));
			listPoints.Add(new Point(width - 2, height - 2));
			listPoints.Add(new Point(width - 3, height - 2));
			listPoints.Add(new Point(width - 3, height - 1));
			listPoints.Add(new Point(width - 5, height - 1));
			listPoints.Add(new Point(width - 5, height));

			//第四个角
			listPoints.Add(new Point(5, height));
			listPoints.Add(new Point(5, height - 1));
			listPoints.Add(new Point(3, height - 1));
			listPoints.Add(new Point(3, height - 2));
			listPoints.Add(new Point(2, height - 2));
			listPoints.Add(new Point(2, height - 3));
			listPoints.Add(new Point(1, height - 3));
			listPoints.Add(new Point(1, height - 5));
			listPoints.Add(new Point(0, height - 5));
			Point[] pts = listPoints.ToArray();
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
			gp.AddPolygon(pts);
			return gp;
		}

		private void InitailImag()
		{
            if (IsDefaultCloseImage)
            {
                // With IsDefaultCloseImage false, pbxClose keeps whatever image was set before
                // load.
                this.pbxClose.Image = Common.ResourcesManager.ImageResources.massageDlg_close_up;
            }

            this.pspliter.Image = Common.ResourcesManager.ImageResources.massageBigDlg_line;
		}

		protected virtual void pbxClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		void pbxClose_MouseEnter(object sender, EventArgs e)
		{
			// Hover image for the close box; pbxClose_MouseLeave restores the normal image.
			this.pbxClose.Image = Common.ResourcesManager.ImageResources.massageDlg_close_over;
		}

		void pbxClose_MouseLeave(object sender, EventArgs e)
		{
			this.pbxClose.Image = Common.ResourcesManager.ImageResources.massageDlg_close_up;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// For width 298 with a 15-pixel close box and a 14-pixel splitter, the close box lands
			// at x = 263 and the splitter at x = 257, keeping its own Y.
			pbxClose.Location = new Point(this.Width - 20 - pbxClose.Width, 15);
			pspliter.Location = new Point(this.Width - 12 - pbxClose.Width - pspliter.Width, pspliter.Location.Y);
			base.OnSizeChanged(e);
		}

		public void SetCloseVisible(bool visible)
		{
			pbxClose.Visible = visible;
		}

		public void StartAnimate()
		{
			// Closes at once; no fade happens on this path.
			this.Close();
		}

		void Animate(object sender, EventArgs e)
		{
			// Each call lowers Opacity by 0.02, so from 1.0 it takes about 50 calls before the
			// form closes.
			if (this.Opacity > 0)
			{
				this.Opacity -= 0.02;
			}
			else
			{
				this.Close();
			}
		}


		private void FrmBaseBigMsgDlg_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

   #region 按钮文字和图标变化事件
        private void AddIcoEvent()
        {
            // Shows a hand cursor while the pointer is over btnIco and the default cursor again
            // when it leaves.
            this.btnIco.MouseEnter += new EventHandler(pctIco_MouseEnter);
            this.btnIco.MouseLeave += new EventHandler(pctIco_MouseLeave);
        }

        //取消图标按钮的鼠标指针变化事件
        private void RemoveIcoEvent()
        {
            // Removing with new delegate instances works because delegates compare equal when
            // their target and method match.
            this.btnIco.MouseEnter -= new EventHandler(pctIco_MouseEnter);
            this.btnIco.MouseLeave -= new EventHandler(pctIco_MouseLeave);
        }

        void pctIco_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        void pctIco_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

    #endregion
	}
}
