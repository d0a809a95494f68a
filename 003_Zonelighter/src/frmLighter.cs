/*
 * Runs a borderless, always-on-top control window that steers a separate frmBack instance, bak, by
 * writing its left, top, width, height, shape, multi and Opacity fields and then usually calling
 * bak.DrawHole. On load it lays out its own controls, restores position, size, shape and
 * transparency from an ini file beside the executable when one exists, hands itself to
 * bak.searchlight, and shows bak. Dragging the lighter panel moves this form and bak's hole by the
 * same offset, while dragging the form surface or the icon panel grows bak's width and height. The
 * menu items, the shape picture and the bigger and smaller buttons change bak's shape, opacity and
 * multi. The form's own outline is clipped to a notched rectangle on every resize.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
namespace Zonelighter
{
    public partial class frmLighter : Form
    {
         //窗体移动
        bool mov = false;
        //鼠标按下时的位置
        Point pt;
        
        //模拟桌面面板
        private frmBack bak = new frmBack();

        //画笔
        private Pen pen = new Pen(Color.FromArgb(24,148,190),8f);
        //窗体范围
        private Rectangle desk = SystemInformation.VirtualScreen;//获取操作系统参数，返回结果为虚拟屏幕尺寸
        //探照灯缩放
        bool resizing = false;
        /// <summary>
        /// Cursor position at the last applied resize step, in the coordinates of the control that
        /// raised MouseDown; frmLighter_MouseMove moves it forward after each step.
        /// </summary>
        Point resizeStart;
        /// <summary>
        /// Set true while a resize step is applied, and cleared on left-button release by both
        /// MouseUp handlers.
        /// </summary>
        public bool clear = false;

        /// <summary>
        /// vbtn's two images, cached on load so vbtn_Click can swap between them; vimg goes with
        /// Tag "1" and oimg with Tag "0".
        /// </summary>
        Image vimg;
        Image oimg;
        /// <summary>
        /// Shape icons cached on load from pb_shape0 and pb_Shape; pb_Shape_Click shows
        /// imgRectangle after switching to rect and imgRound after switching to ellipse.
        /// </summary>
        Image imgRound;
        Image imgRectangle;
        FileStream fs;


        /// <summary>
        /// Shared by vbtn_Click and pb_Shape_Click so that reading and flipping a picture's Tag
        /// happen as one step.
        /// </summary>
        private object lockObj = new object();
        private object lockShape = new object();
        /// <summary>
        /// The checked transparency item; every rate handler unchecks it before checking its own
        /// item, so at most one stays checked.
        /// </summary>
        ToolStripMenuItem mi;
        /// <summary>
        /// The checked shape item. It is null until the first shape click, so that first click
        /// neither redraws nor applies or removes the 40 px ellipse offset.
        /// </summary>
        ToolStripMenuItem si;
        /// <summary>
        /// Compared against resizeStart in frmLighter_MouseMove; no code here assigns it, so it
        /// holds the default (0,0).
        /// </summary>
        Point heart;
        /// <summary>
        /// bak already exists from its field initializer, so its shape and bwidth are set before
        /// InitializeComponent wires any handler that uses it.
        /// </summary>
        public frmLighter()
        {
            bak.shape = "rect";
            bak.bwidth = 20;
            InitializeComponent();
        }

        /// <summary>
        /// Caches images and lays out controls first, then overrides bak's geometry from the ini
        /// file or from defaults, and only then links, shows and draws bak.
        /// </summary>
        private void frmLight_Load(object sender, EventArgs e)
        {
            vimg = vbtn.Image;
            oimg = obtn.Image;

            imgRectangle = pb_Shape.Image;
            imgRound = pb_shape0.Image;
            

            // Provisional size taken from lighter's position; both branches below overwrite it.
            bak.width = lighter.Left - 20;
            bak.height = lighter.Top - 20;
            //探照灯工具显示与控制界面
            InitControls();
           
            // The tool panel starts hidden; vbtn_Click shows it while vbtn's Tag is "0".
            pnl_border.Visible = false;

            // The file holds one value per line in this order: form left, form top, hole width,
            // hole height, shape menu text, transparency menu text. A missing or non-numeric
            // number line makes int.Parse throw.
            if (File.Exists(Application.StartupPath + "\\obnorix_lighterinfo.ini"))
            {
                StreamReader sr = new StreamReader(Application.StartupPath + "\\obnorix_lighterinfo.ini");
                string s = sr.ReadLine();
                this.Left = int.Parse(s);
                s = sr.ReadLine();
                this.Top = int.Parse(s);
                s = sr.ReadLine();
                bak.width = int.Parse(s);
                // The hole's left edge sits width + 20 px left of the form; form left 500 with
                // width 300 gives bak.left 180.
                bak.left = this.Left - bak.width -20;
                s = sr.ReadLine();
                bak.height = int.Parse(s);
                bak.top = this.Top - bak.height - 20;
                s = sr.ReadLine();
                switch (s)
                {
                    // ellipse_Click runs here while si is still null, so it adds no offset; the 40
                    // px shift is applied here instead.
                    case "椭圆":
                        ellipse_Click(sender, e);
                        bak.shape = "ellipse";
                        bak.left += 40;
                        bak.top += 40;
                        break;
                    case "三角形":
                        triangle_Click(sender, e);
                        bak.shape = "3angle";
                        break;
                    case "矩形":
                        rectangle_Click(sender, e);
                        bak.shape = "rect";
                        break;
                    case "五角形":
                        polygon5_Click(sender, e);
                        bak.shape = "5angle";
                        break;
                }
                s = sr.ReadLine();
                // Each saved text selects the matching item: "0%" runs rate0_Click
                // (Opacity 1) and "90%" runs rate90_Click (Opacity 0.1). Unknown text leaves the
                // opacity unchanged.
                switch (s)
                {
                    case "0%":
                        rate0_Click(sender, e);
                        break;
                    case "10%":
                        rate10_Click(sender, e);
                        break;
                    case "25%":
                        rate25_Click(sender, e);
                        break;
                    case "50%":
                        rate50_Click(sender, e);
                        break;
                    case "75%":
                        rate75_Click(sender, e);
                        break;
                    case "90%":
                        rate90_Click(sender, e);
                        break;
                }
                sr.Close();
            }
            else
            {
                //初始化屏幕形状和区域
                bak.shape = "rect";
                // Default hole: a 300 x 300 rectangle whose corner is 180 px up and to the left of
                // the form's position.
                bak.left = this.Left - 180;
                bak.top =this.Top - 180;
                bak.width = 300;
                bak.height = 300;
            }

            // Gives bak a reference back to this form before it is shown and drawn.
            bak.searchlight = this;
            bak.Show();
            bak.DrawHole();
            this.Refresh();
            
        }
       
        /// <summary>
        /// Fully opaque. rate0 and rate10 are the only rate handlers that reset multi to 1 and
        /// redraw.
        /// </summary>
        private void rate0_Click(object sender, EventArgs e)
        {
            bak.Opacity = 1;
            if (mi != null) mi.Checked = false;
            rate0.Checked = true;
            mi = rate0;
            bak.multi = 1;
            bak.DrawHole();
        }

        private void rate10_Click(object sender, EventArgs e)
        {
            bak.Opacity = .90;
            if (mi != null) mi.Checked = false;
            rate10.Checked = true;
            mi = rate10;
            bak.multi = 1;
            bak.DrawHole();
        }

        /// <summary>
        /// Opacity is 1 minus the menu percentage, so 25% gives 0.75. This handler and the three
        /// after it change only Opacity and the check mark.
        /// </summary>
        private void rate25_Click(object sender, EventArgs e)
        {
            bak.Opacity = .75;
            if (mi != null) mi.Checked = false;
            rate25.Checked = true;
            mi = rate25;
        }

        private void rate50_Click(object sender, EventArgs e)
        {
            bak.Opacity = .50;
            if (mi != null) mi.Checked = false;
            rate50.Checked = true;
            mi = rate50;
        }

        private void rate75_Click(object sender, EventArgs e)
        {
            bak.Opacity = .25;
            if (mi != null) mi.Checked = false;
            rate75.Checked = true;
            mi = rate75;
        }

        private void rate90_Click(object sender, EventArgs e)
        {
            bak.Opacity = 1 - .90;
            if (mi != null) mi.Checked = false;
            rate90.Checked = true;
            mi = rate90;
        }

        private void Quit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Ends a move drag and shows bak.border again, which lighter_MouseMove hid during the
        /// drag.
        /// </summary>
        private void lighter_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mov = false;
                clear = false;
                bak.border.Visible = true;
                
            }
        }

        /// <summary>
        /// While mov is set, adds the cursor's offset from the press point to both bak's hole and
        /// this form, so they move together. A press at (10,10) followed by a move to (15,12)
        /// shifts both by (5,2). pt stays fixed because lighter moves with the form, so e stays
        /// measured from the press point.
        /// </summary>
        private void lighter_MouseMove(object sender, MouseEventArgs e)
        {
           

            if (mov)
            {

                int left = e.X - pt.X;
                int top = e.Y - pt.Y;
                bak.left += left;
                
                bak.top += top;

               
                this.Left += left;
                this.Top += top;
                

                // Re-pins the icon, vbtn, tool border and lighter to their fixed offsets inside
                // the form.
                SetLightControlsPosition();

                // The border stays hidden for the whole drag and comes back in lighter_MouseUp.
                bak.border.Visible = false;
                bak.DrawHole();

                
            }
        }

        /// <summary>
        /// Records the press point in lighter's coordinates and starts a move drag on the left
        /// button.
        /// </summary>
        private void lighter_MouseDown(object sender, MouseEventArgs e)
        {
           
          if(e.Button == MouseButtons.Left)
          {
              //窗体移动
                pt = new Point();
                pt.X = e.X;
                pt.Y = e.Y;
                mov = true;
          } 
        }
        
        private void vbtn_MouseHover(object sender, EventArgs e)
        {
        }

        private void vbtn_MouseLeave(object sender, EventArgs e)
        {
        }

        private void vbtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
            }
        }

        /// <summary>
        /// 设置探照灯控制按钮的初始坐标
        /// </summary>
        private void SetLightControlsPosition()
        {
            pnl_lighterIcon.Left = 0;
            pnl_lighterIcon.Top = 0;
            // vbtn goes 6 px right of the icon panel, centred on its vertical midpoint; with the
            // 84 x 79 panel and a 21 px vbtn that gives Left 90 and Top 39 - 10 = 29.
            vbtn.Left = pnl_lighterIcon.Left + pnl_lighterIcon.Width + 6;
            vbtn.Top = pnl_lighterIcon.Top + pnl_lighterIcon.Height / 2 - vbtn.Width / 2;
            pnl_border.Left = vbtn.Left;
            // The tool border goes 6 px below vbtn, left-aligned with it.
            pnl_border.Top = vbtn.Top + vbtn.Height + 6;
            lighter.Top = 0;
            lighter.Left = 0;
        }

        /// <summary>
        /// 设置工具栏各个子控件对应的属性
        /// </summary>
        private void SetPanelToolsInfos()
        {
            //工具面板的内间距
            int pAdd = 5;
            //lbl标签与下边缘的间距
            int cAdd = 5;
            //为控制面板的上边框 左边框
            int pBorder = 1;

            // pnl_tools is inset by pBorder inside pnl_border, so a 1 px band of pnl_border's
            // colour shows around it.
            pnl_tools.Top = pBorder;
            pnl_tools.Left = pBorder;
            pnl_tools.Width = 170;
            pnl_tools.Height = 50;
            
            //计算lbl标签的top值   
            int lblTop = pAdd + pb_Shape.Height + cAdd;

            // With 24 px icons the labels sit at lblTop = 5 + 24 + 5 = 34, and each icon is
            // centred on its label.
            lbl_shape.Left = 10;
            lbl_shape.Top = lblTop;

            pb_Shape.Top = pAdd;
            pb_Shape.Left = lbl_shape.Left + lbl_shape.Width / 2 - pb_Shape.Width / 2;

            pnl_separator.Left = lbl_shape.Left + lbl_shape.Width + 10;

            pb_bigger.Top = pAdd;
            pb_bigger.Left = pnl_separator.Left + pnl_separator.Width + 15;

            lbl_bigger.Top = lblTop;
            lbl_bigger.Left = pb_bigger.Left + pb_bigger.Width/2 - lbl_bigger.Width/2 +1;

            lbl_smaller.Top = lblTop;
            // Right-aligned 15 px from the tools panel's right edge; width 170 with a 32 px label
            // gives Left 123.
            lbl_smaller.Left = pnl_tools.Width - 15 - lbl_smaller.Width;

            pb_smaller.Top = pAdd;
            pb_smaller.Left = lbl_smaller.Left + lbl_smaller.Width / 2 - pb_smaller.Width / 2 - 1;

            //探照灯控制控件面板
            pnl_border.Width = pBorder * 2 + pnl_tools.Width;
            pnl_border.Height = pBorder * 2 + pnl_tools.Height;
            
            //探照灯面板宽度和高度设置
            lighter.Width = pnl_border.Left + pnl_border.Width;
            // lighter and then the form are sized to end at the tool border's bottom-right corner;
            // changing the form's size also runs OnResize.
            lighter.Height = pnl_border.Top + pnl_border.Height;

            //设置窗体宽度和高度
            this.Width = lighter.Width;
            this.Height = lighter.Height;

        }

        /// <summary>
        /// Positions come first because SetPanelToolsInfos reads pnl_border.Left and Top to size
        /// lighter and the form.
        /// </summary>
        private void InitControls()
        {
            SetLightControlsPosition();
            SetPanelToolsInfos();
        }

        /// <summary>
        /// Leaving the ellipse takes back the 40 px it added. The border is hidden around DrawHole
        /// and then shown again.
        /// </summary>
        private void rectangle_Click(object sender, EventArgs e)
        {
            bak.shape = "rect";
            if (si != null)
            {
                if (si.Text == "椭圆")
                {
                    bak.left -= 40;
                    bak.top -= 40;
                }
                bak.border.Visible = false;
                bak.DrawHole();
                bak.border.Visible = true;
                si.Checked = false;
            }
            si = rectangle;
            si.Checked = true;
        }

        /// <summary>
        /// Same steps as rectangle_Click, with the five-point shape.
        /// </summary>
        private void polygon5_Click(object sender, EventArgs e)
        {
            bak.shape = "5angle";
            if (si != null)
            {
                if (si.Text == "椭圆")
                {
                    bak.left -= 40;
                    bak.top -= 40;
                }
                bak.border.Visible = false;
                bak.DrawHole();
                bak.border.Visible = true;
                si.Checked = false;
            }
            si = polygon5;
            si.Checked = true;
        }

        private void ellipse_Click(object sender, EventArgs e)
        {
            bak.shape = "ellipse";
            if (si != null)
            {
                // Entering the ellipse shifts the hole 40 px right and down, and leaving it
                // takes back 40. The redraw only happens when the previous shape was not the
                // ellipse.
                if (si.Text != "椭圆")
                {
                    bak.left += 40;
                    bak.top += 40;
                    bak.border.Visible = false;
                    bak.DrawHole();
                    bak.border.Visible = true;
                }
                si.Checked = false;
            }
            si = ellipse;
            si.Checked = true;
        }

        /// <summary>
        /// Same steps as rectangle_Click, with the triangle shape.
        /// </summary>
        private void triangle_Click(object sender, EventArgs e)
        {
            bak.shape = "3angle";
            if (si != null)
            {
                if (si.Text == "椭圆")
                {
                    bak.left -= 40;
                    bak.top -= 40;
                }
                bak.border.Visible = false;
                bak.DrawHole();
                bak.border.Visible = true;
                si.Checked = false;
            }
            si = triangle;
            si.Checked = true;
        }

        /// <summary>
        /// The form surface and the icon panel share these handlers; a left press records the start
        /// point and begins a resize.
        /// </summary>
        private void frmLighter_MouseDown(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {

                //探照灯调整大小
                resizeStart = new Point();
                resizeStart.X = e.X;
                resizeStart.Y = e.Y;
                resizing = true;
            }
        }

        /// <summary>
        /// Ends the resize, refreshes the form and shows lighter again, which frmLighter_MouseMove
        /// hid while resizing.
        /// </summary>
        private void frmLighter_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                 resizing = false;
                clear = false;
                this.Refresh();
                
                lighter.Visible = true;            
                
            }
        }

        private void frmLighter_MouseMove(object sender, MouseEventArgs e)
        {
            int left, top;
           
            if (resizing)
            {

                // A step is applied only when the previous point is at or past heart on both axes.
                if (resizeStart.X >= heart.X)
                {
                    // resizeStart is reset after each step, so width and height grow by the increment
                    // only.
                    // Dragging from (100,80) to (110,85) adds 10 to the width and 5 to the height,
                    // and lighter moves by the same amount to stay under the cursor.
                    left = e.X - resizeStart.X;
                    top = e.Y - resizeStart.Y;
                    // A negative coordinate skips the step without moving resizeStart, so the next
                    // in-range move carries the whole offset.
                    if (e.X < 0 || e.Y < 0) return;
                    lighter.Visible = false;
                    if (resizeStart.Y >= heart.Y)
                    {
                        
                        
                            bak.width = bak.width + left;
                            lighter.Left = lighter.Left + left;
                            // The form grows with the hole, and its new Width reapplies the
                            // notched region through OnResize.
                            this.Width += left;
                        
                            bak.height = bak.height + top;
                            lighter.Top = lighter.Top + top;
                            this.Height += top;
                            clear = true;

                            
                        this.Refresh();
                        
                        
                        resizeStart.X = e.X;
                        resizeStart.Y = e.Y;
                    }

                }

            }
        }

        private void frmLighter_MouseLeave(object sender, EventArgs e)
        {
            
            
        }

        /// <summary>
        /// Tag is a string toggle: on "1" the click sets "0", shows oimg and opens the tool panel;
        /// otherwise it sets "1", shows vimg and hides the panel.
        /// </summary>
        private void vbtn_Click(object sender, EventArgs e)
        {
            lock (lockObj)
            { 
                PictureBox pb = sender as PictureBox;
            
                string state;
                if (pb != null)
                {

                    state = pb.Tag.ToString();
                    if (state == "1")
                    {
                        pb.Tag = "0";
                        pb.Image = oimg;
                        pnl_border.Visible = true;
                    }
                    else
                    {
                        pb.Tag = "1";
                        pb.Image = vimg;
                        pnl_border.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// The designer sets Tag to the text "1" with its quote marks, which does not equal "1", so
        /// the first click picks ellipse and sets Tag to "1". This path applies no 40 px offset and
        /// leaves si unchanged.
        /// </summary>
        private void pb_Shape_Click(object sender, EventArgs e)
        {

            lock (lockObj)
            {
                PictureBox pb = sender as PictureBox;

                string state;
                if (pb != null)
                {

                    state = pb.Tag.ToString();
                    if (state == "1")
                    {
                        pb.Tag = "0";
                        pb.Image = imgRectangle;
                        bak.shape = "rect";
                    }
                    else
                    {
                        pb.Tag = "1";
                        pb.Image = imgRound;
                        bak.shape = "ellipse";
                        
                    }
                    bak.border.Visible = false;
                    bak.DrawHole();
                    bak.border.Visible = true;
                }
            }
        }

        /// <summary>
        /// multi is kept within 1..3: from 2 a click gives 3 and redraws, and a further click falls
        /// back to 3 without a redraw.
        /// </summary>
        private void pb_bigger_Click(object sender, EventArgs e)
        {
            bak.multi++;
            if (bak.multi <= 3)
            {
                bak.DrawHole();
            }
            else
            {
                bak.multi = 3;
            }
        }

        /// <summary>
        /// Mirror of pb_bigger_Click for the lower bound of 1.
        /// </summary>
        private void pb_smaller_Click(object sender, EventArgs e)
        {
            bak.multi--;
            if (bak.multi >= 1)
            {
                
                bak.DrawHole();
            }
            else
            {
                bak.multi = 1;
            }
        }

        /// <summary>
        /// Passes pb_Shape as sender so the Tag toggle acts on the picture, not on the label.
        /// </summary>
        private void lbl_shape_Click(object sender, EventArgs e)
        {
            this.pb_Shape_Click(pb_Shape, e);
        }



        /// <summary>
        /// 设置探照灯边框区域
        /// </summary>
        public void SetWindowRegion()
        {
            // Clips the form to its full bounds minus a 20 px square at the top-left corner.
            Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);

            this.Region = new Region(GetNotchedRectPath(rect, 20));

        }

        /// <summary> 
        /// 绘制缺角矩形路径 
        /// </summary> 
        private GraphicsPath GetNotchedRectPath(Rectangle rect, int notch)
        {
            // The path leaves out the top-left notch x notch square.
            GraphicsPath path = new GraphicsPath();
           

            // Two rectangles cover the shape: the full-height strip to the right of the notch and
            // the strip below it on the left. A 232 x 118 form gives (20,0,212,118) and
            // (0,20,20,98).
            path.AddRectangle(new Rectangle(rect.Location.X + notch, rect.Location.Y,rect.Width - notch, rect.Height)); 

            path.AddRectangle(new Rectangle(rect.Location.X, rect.Location.Y + notch, notch, rect.Height - notch)); 
            
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Clears and rebuilds the region on each resize so the notch follows the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.Region =null;
            this.SetWindowRegion();
        }


       
        
 
        
    }



}
