/*
 * Implements a borderless, always-on-top curtain that covers the virtual screen or a part of it,
 * with edge handles for resizing and a context menu of modes. Every change of position or size
 * goes through SetFormAllInfos, which clamps the bounds in SetFormInfos and then lays out the four
 * edge handles and the corner panel in SetBoaderCtlsInfos. The modes live in menu items' Checked
 * flags, and both the mouse handlers and the clamping read them. Region selection makes the form
 * almost transparent over the whole screen, records a drag in leftx/topy and _endx/_endy, and on
 * mouse-up ShowRegion turns that rectangle into the form's bounds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MB
{
    public partial class frmMain : Form
    {

        #region 屏幕数据配置

        //工具栏相对于窗口大小
        private int _cmdMenuWidth;
        /// <summary>
        /// The corner panel's designer size (92x42), captured once in InitData; later resizing of
        /// the panel in Load does not change these, and SetFormInfos uses them as the minimum size
        /// and as how much of the form must stay on screen.
        /// </summary>
        private int _cmdMenuHight;

        //屏幕设置
        private int _screenLeft;
        /// <summary>
        /// The curtain's full-screen bounds: origin fixed at 0,0, with width and height taken from
        /// SystemInformation.VirtualScreen.
        /// </summary>
        private int _screenTop;
        private int _screenWidth;
        private int _screenHeight;

        /// <summary>
        /// End corner of a region drag, in client coordinates, updated by OnMouseMove only while
        /// region mode is on and the left button is held.
        /// </summary>
        private int _endx = 0;
        private int _endy = 0;

        //保存原始数据
        private int _oldLeft;
        /// <summary>
        /// Bounds saved when region mode is switched on and restored when it is switched off again.
        /// </summary>
        private int _oldTop;
        private int _oldWidth;
        private int _oldHeight;

        //保存用户选定的屏幕源数据

        private int _srcLeft;
        /// <summary>
        /// Bounds produced by the last ShowRegion; the reset item uses them only while region mode
        /// is checked.
        /// </summary>
        private int _srcTop;
        private int _srcWidth;
        private int _srcHeight;
        #endregion

        #region 窗体操作
        //框选框变量
        private int leftx = 0;
        /// <summary>
        /// Client point of the last mouse-down on the form: the drag anchor for free move and the
        /// start corner for a region.
        /// </summary>
        private int topy = 0;


        /// <summary>
        /// InitData must run after InitializeComponent because it reads the panel's designer size.
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            this.TopMost = true;
            this.InitData();
        }

        /// <summary>
        /// Adding pictureBox3 to the form's Controls moves it out of the panel, so it is pinned to
        /// the form's bottom-right corner; clicking it exits through pictureBox2_Click. The form
        /// then fills the virtual screen.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            this.cmdMenu.Width = this.pictureBox3.Width;
            this.cmdMenu.Height = this.pictureBox3.Height;
            this.Controls.Add(pictureBox3);
            pictureBox3.Top = this.Height - pictureBox3.Height;
            pictureBox3.Left = this.Width - pictureBox3.Width;
            this.SetFormAllInfos(0, 0, this._screenWidth, this._screenHeight);
        }

        private void frmMain_Paint(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// In free move the form is shifted by the cursor's offset from the anchor: anchor (10,10)
        /// and cursor (15,12) move it 5 right and 2 down, and the anchor stays valid because the
        /// form follows the cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.tsmi_region.Checked == true)
            {
                if (e.Button == MouseButtons.Left)
                {
                    _endx = e.X;
                    _endy = e.Y;
                }
            }
            else if (this.自由移动ToolStripMenuItem.Checked == true)
            {
                if (e.Button == MouseButtons.Left)
                {
                    this.Left += e.X - leftx;
                    this.Top += e.Y - topy;
                    this.SetFormAllInfos(this.Left, this.Top, this.Width, this.Height);
                }
            }

        }

        private void cmdMenu_MouseDown(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// e.Y is relative to the top handle, so dragging above it gives a negative value: e.Y =
        /// -20 raises Top by 20 and adds 20 to Height, keeping the bottom edge fixed. Shrinking
        /// stops once the height would not exceed the panel's current height.
        /// </summary>
        private void cmdup_MouseMove(object sender, MouseEventArgs e)
        {
            int newTop;
            int newHeight;

            if (e.Button == MouseButtons.Left)
            {
                newTop = this.Top + e.Y;
                newHeight = this.Height - e.Y;

                if (newHeight > cmdMenu.Height)
                    this.SetFormAllInfos(this.Left, newTop, this.Width, newHeight);
            }
        }

        /// <summary>
        /// Height grows or shrinks by e.Y, measured from the handle's own top; the top edge stays
        /// put and SetFormInfos enforces the limits.
        /// </summary>
        private void cmdDown_MouseMove(object sender, MouseEventArgs e)
        {
            int newheight;

            if (e.Button == MouseButtons.Left)
            {
                newheight = this.Height + (e.Y);
                this.SetFormAllInfos(this.Left, this.Top, this.Width, newheight);
            }
        }

        /// <summary>
        /// Horizontal counterpart of cmdup_MouseMove: the left edge follows the cursor and the
        /// right edge stays fixed.
        /// </summary>
        private void cmdLeft_MouseMove(object sender, MouseEventArgs e)
        {
            int newx;
            int newwidth;
            if (e.Button == MouseButtons.Left)
            {
                newx = this.Left + e.X;
                newwidth = this.Width - e.X;

                if (newwidth > cmdMenu.Width)
                    this.SetFormAllInfos(newx, this.Top, newwidth, this.Height);
            }
        }

        /// <summary>
        /// Width changes by e.X measured from the handle's left side; the left edge stays put.
        /// </summary>
        private void cmdRight_MouseMove(object sender, MouseEventArgs e)
        {
            int newwidth;

            if (e.Button == MouseButtons.Left)
            {
                newwidth = this.Width + e.X;
                this.SetFormAllInfos(this.Left, this.Top, newwidth, this.Height);
            }

        }

        /// <summary>
        /// Since the form has no border, client coordinates plus Left/Top give the screen point
        /// where the menu opens.
        /// </summary>
        private void frmMain_MouseDown(object sender, MouseEventArgs e)
        {
            leftx = e.X;
            topy = e.Y;
            if (e.Button == MouseButtons.Right)
            {
                int popx, popy;
                popx = this.Left + e.X;
                popy = this.Top + e.Y;
                this.contextMenuStrip1.Show(popx, popy);
            }
        }

        /// <summary>
        /// Shows all handles again, then returns to the selected region if region mode is still
        /// checked, otherwise to the full virtual screen.
        /// </summary>
        private void 屏幕复位ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EnableDrop();

            if (tsmi_region.Checked == true)
            {
                this.SetFormAllInfos(_srcLeft, _srcTop, _srcWidth, _srcHeight);
            }
            else
            {
                this.SetFormAllInfos(_screenLeft, _screenTop, _screenWidth, _screenHeight);
            }
        }





        /// <summary>
        /// The quiet label gets the inverse of the chosen color: picking (200,100,0) gives a label
        /// of (55,155,255).
        /// </summary>
        private void 颜色ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() != DialogResult.Cancel)
            {
                this.BackColor = this.colorDialog1.Color;
                if (this.肃静ToolStripMenuItem.Checked == true)
                {
                    this.label1.ForeColor = Color.FromArgb(255, 255 - colorDialog1.Color.R, 255 - colorDialog1.Color.G, 255 - colorDialog1.Color.B);

                }
            }
        }

        /// <summary>
        /// Hides the top and bottom handles so only width can be dragged, and clears the horizontal
        /// lock. Unlocking shows those two handles again and leaves the left and right ones as they
        /// are.
        /// </summary>
        private void 垂直锁定ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.垂直锁定ToolStripMenuItem.Checked == false)
            {
                this.cmdDown.Visible = false;
                this.cmdup.Visible = false;
                this.cmdLeft.Visible = true;
                this.cmdRight.Visible = true;
                this.垂直锁定ToolStripMenuItem.Checked = true;
                this.水平锁定ToolStripMenuItem.Checked = false;
            }
            else
            {
                this.垂直锁定ToolStripMenuItem.Checked = false;
                this.cmdDown.Visible = true;
                this.cmdup.Visible = true;
            }
        }

        /// <summary>
        /// Mirror of the vertical lock: only the top and bottom handles stay, so only height can be
        /// dragged.
        /// </summary>
        private void 水平锁定ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.水平锁定ToolStripMenuItem.Checked == false)
            {
                this.cmdDown.Visible = true;
                this.cmdup.Visible = true;
                this.cmdLeft.Visible = false;
                this.cmdRight.Visible = false;
                this.水平锁定ToolStripMenuItem.Checked = true;
                this.垂直锁定ToolStripMenuItem.Checked = false;
            }
            else
            {
                this.水平锁定ToolStripMenuItem.Checked = false;
                this.cmdLeft.Visible = true;
                this.cmdRight.Visible = true;
            }
        }


        /// <summary>
        /// The label is centered for the current size; on black its inverse color is white.
        /// Switching off sets Silver rather than the previous background color.
        /// </summary>
        private void 肃静ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.肃静ToolStripMenuItem.Checked == false)
            {
                this.BackColor = Color.Black;
                this.label1.Left = (this.Width - this.label1.Width) / 2;
                this.label1.Top = (this.Height - this.label1.Height) / 2;
                this.label1.Visible = true;
                this.肃静ToolStripMenuItem.Checked = true;
                this.label1.ForeColor = Color.FromArgb(255, 255 - this.BackColor.R, 255 - this.BackColor.G, 255 - this.BackColor.B);

            }
            else
            {
                this.BackColor = Color.Silver;
                this.label1.Left = (this.Width - this.label1.Width) / 2;
                this.label1.Top = (this.Height - this.label1.Height) / 2;
                this.label1.Visible = false;
                this.肃静ToolStripMenuItem.Checked = false;

            }
        }

        /// <summary>
        /// Any exception from the dialog or from Image.FromFile is swallowed, which leaves the item
        /// unchecked and the background unchanged.
        /// </summary>
        private void 背景ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.背景ToolStripMenuItem.Checked == false)
            {
                try
                {
                    string filename = "";
                    openFileDialog1.ShowDialog();
                    filename = openFileDialog1.FileName;
                    this.BackgroundImage = Image.FromFile(filename);
                    this.背景ToolStripMenuItem.Checked = true;
                }

                catch
                {

                }
            }
            else
            {
                this.背景ToolStripMenuItem.Checked = false;
                this.BackgroundImage = null;
            }

        }

        private void timer1_Tick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows each icon while the pointer is strictly inside its bounds within the panel; the
        /// MouseLeave handlers hide them again.
        /// </summary>
        private void cmdMenu_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.X > this.pictureBox1.Left + 0) && (e.X < this.pictureBox1.Width + this.pictureBox1.Left) && (e.Y > this.pictureBox1.Top + 0) && (e.Y < this.pictureBox1.Top + this.pictureBox1.Height))
            {
                this.pictureBox1.Visible = true;

            }
            else
            {

            }
            if ((e.X > this.pictureBox2.Left + 0) && (e.X < this.pictureBox2.Width + this.pictureBox2.Left) && (e.Y > this.pictureBox2.Top + 0) && (e.Y < this.pictureBox2.Top + this.pictureBox2.Height))
            {
                this.pictureBox2.Visible = true;

            }
            else
            {

            }

        }

        private void cmdMenu_Click(object sender, EventArgs e)
        {


        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the menu at a screen point built by adding the form, panel and icon offsets to the
        /// click position.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            this.contextMenuStrip1.Show(this.pictureBox1.Left + e.X + this.Left + this.cmdMenu.Left, this.pictureBox1.Top + this.cmdMenu.Top + e.Y + this.Top);
        }

        /// <summary>
        /// Also wired to pictureBox3; Environment.Exit ends the process at once with code 0,
        /// without closing forms.
        /// </summary>
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Toggles free move, which changes both OnMouseMove dragging and the clamping in
        /// SetFormInfos.
        /// </summary>
        private void 自由移动ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.自由移动ToolStripMenuItem.Checked == true)
            {
                this.自由移动ToolStripMenuItem.Checked = false;
            }
            else
            {
                this.自由移动ToolStripMenuItem.Checked = true;
            }
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBox1.Visible = false;
        }

        private void pictureBox2_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBox2.Visible = false;
        }




        /// <summary>
        /// Always returns true.
        /// </summary>
        private bool InitData()
        {
            bool retval = false;


            _cmdMenuWidth = this.cmdMenu.Width;
            _cmdMenuHight = this.cmdMenu.Height;
            // VirtualScreen spans all monitors; only its size is kept, and the origin is forced to
            // 0,0.
            Rectangle deskpoint = SystemInformation.VirtualScreen;
            _screenLeft = 0;
            _screenTop = 0;
            _screenWidth = deskpoint.Width;
            _screenHeight = deskpoint.Height;


            this.pictureBox1.Visible = false;
            this.pictureBox1.Enabled = false;

            retval = true; return retval;
        }
        /// <summary>
        /// In normal mode the form is kept on screen: with a screen 1920 wide, x = 1800 and width
        /// 300 gives width 120. In free move it may leave the top-left until only a panel-sized
        /// part shows: width 400 allows x down to -308. In both modes x and y are capped so the
        /// corner stays reachable, and the size never drops below _cmdMenuWidth. The vertical
        /// checks use _cmdMenuWidth as well.
        /// </summary>
        private bool SetFormInfos(int x, int y, int width, int height)
        {
            bool retval = false;


            if (自由移动ToolStripMenuItem.Checked == false)
            {
                if (x <= 0)
                    x = 0;
                if (y < 0)
                    y = 0;
                if (x + width > _screenWidth)
                    width = _screenWidth - x;
                if (y + height > _screenHeight)
                    height = _screenHeight - y;
            }
            else
            {
                if (x < -width + _cmdMenuWidth)
                    x = -width + _cmdMenuWidth;
                if (y < -height + _cmdMenuHight)
                    y = -height + _cmdMenuHight;
            }
            if (x > _screenWidth - _cmdMenuWidth)
                x = _screenWidth - _cmdMenuWidth;
            if (y > _screenHeight - _cmdMenuWidth)
                y = _screenHeight - _cmdMenuWidth;
            if (width < _cmdMenuWidth)
                width = _cmdMenuWidth;
            if (height < _cmdMenuWidth)
                height = _cmdMenuWidth;

            // Size is set before position, so the position set last is the clamped one.
            this.Width = width;
            this.Height = height;
            this.Left = x;
            this.Top = y;

            retval = true; return retval;
        }
        /// <summary>
        /// x and y are not used. Handles are centered on their edges: width 376 with the 30-wide
        /// cmdup puts it at left 173. The panel goes to the bottom-right corner.
        /// </summary>
        private bool SetBoaderCtlsInfos(int x, int y, int width, int height)
        {
            bool retval = false;



            this.cmdup.Left = (width - this.cmdup.Width) / 2;
            this.cmdup.Top = 0;
            this.cmdDown.Left = (width - this.cmdDown.Width) / 2;
            this.cmdDown.Top = height - this.cmdDown.Height;
            this.cmdLeft.Left = 0;
            this.cmdLeft.Top = (height - this.cmdLeft.Height) / 2;
            this.cmdRight.Left = width - this.cmdRight.Width;
            this.cmdRight.Top = (height - this.cmdRight.Height) / 2;

            this.cmdMenu.Left = width - this.cmdMenu.Width;
            this.cmdMenu.Top = height - this.cmdMenu.Height;



            retval = true; return retval;
        }
        /// <summary>
        /// The layout uses the form's actual bounds after clamping, not the requested ones, so the
        /// handles match what was applied. Always returns true.
        /// </summary>
        private bool SetFormAllInfos(int x, int y, int width, int height)
        {
            bool retval = false;
            retval = this.SetFormInfos(x, y, width, height);
            retval = this.SetBoaderCtlsInfos(this.Left, this.Top, this.Width, this.Height);
            this.Focus();
            retval = true; return retval;
        }

        /// <summary>
        /// Puts the form over the stored screen bounds without clamping or handle layout; it
        /// returns false.
        /// </summary>
        private bool SetFormMaxSize()
        {
            bool retval = false;
            this.Left = _screenLeft;
            this.Top = _screenTop;
            this.Width = _screenWidth;
            this.Height = _screenHeight;
            return retval;
        }

        /// <summary>
        /// Makes the four handles visible but does not clear the lock items' Checked flags.
        /// </summary>
        private void EnableDrop()
        {
            this.cmdDown.Visible = true;
            this.cmdup.Visible = true;
            this.cmdLeft.Visible = true;
            this.cmdRight.Visible = true;
        }


        /// <summary>
        /// 根据用战选中的区域更新窗口属性
        /// </summary>
        private void ShowRegion()
        {
            // Swaps the corners so the start is the top-left: a drag from (500,400) to (100,300)
            // gives left 100, top 300, width 400, height 100. While selecting, the form covers the
            // screen from 0,0, so client and screen coordinates match. The result is saved for
            // reset, made fully opaque, clamped and laid out, and region mode ends.
            if (this.tsmi_region.Checked == true)
            {
                if (leftx > _endx) //X方向反了
                {
                    int tmp = _endx;
                    _endx = leftx;
                    leftx = tmp;
                }
                if (topy > _endy) //Y方向反了
                {
                    int tmp = _endy;
                    _endy = topy;
                    topy = tmp;
                }

                this.Left = leftx;
                this.Top = topy;
                this.Width = _endx - leftx;
                this.Height = _endy - topy;

                _srcLeft = this.Left;
                _srcTop = this.Top;
                _srcWidth = this.Width;
                _srcHeight = this.Height;

                this.Opacity = 1;
                this.SetFormAllInfos(Left, Top, Width, Height);
                this.tsmi_region.Checked = false;
            }

        }



        #endregion

        /// <summary>
        /// Releasing the left button ends a region selection; other releases do nothing.
        /// </summary>
        private void frmMain_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.tsmi_region.Checked == true)
                {
                    ShowRegion();
                }
            }
        }

        /// <summary>
        /// Opacity 0.01 leaves the screen visible while the form still receives the drag, and
        /// covering the whole screen from 0,0 makes the drag's client coordinates screen
        /// coordinates. Turning the mode off restores the saved bounds.
        /// </summary>
        private void tsmi_region_Click(object sender, EventArgs e)
        {
            this.tsmi_region.Checked = !this.tsmi_region.Checked;
            if (this.tsmi_region.Checked == true)
            {
                this.Opacity = 0.01;

                //保存原始数据
                _oldLeft = this.Left;
                _oldTop = this.Top;
                _oldWidth = this.Width;
                _oldHeight = this.Height;

                //设置为全屏
                this.SetFormAllInfos(_screenLeft, _screenTop, _screenWidth, _screenHeight);

            }
            else
            {
                this.Opacity = 1;
                this.Left = _oldLeft;
                this.Top = _oldTop;
                this.Width = _oldWidth;
                this.Height = _oldHeight;

                this.SetFormAllInfos(_oldLeft, _oldTop, _oldWidth, _oldHeight);
            }

        }

        private void frmMain_MouseMove(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Unlike pictureBox2_Click, Application.Exit ends the message loop rather than killing the
        /// process.
        /// </summary>
        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }


        /// <summary>
        /// Escape closes the form on a normal or system key-down. Returning false lets every key,
        /// Escape included, continue to normal processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            const int WM_KEYDOWN = 256;
            const int WM_SYSKEYDOWN = 260;
            if (msg.Msg == WM_KEYDOWN | msg.Msg == WM_SYSKEYDOWN)
            {
                switch (keyData)
                {
                    case Keys.Escape:
                        this.Close();
                        break;
                }
            }
            return false;  
        }

    }
}
