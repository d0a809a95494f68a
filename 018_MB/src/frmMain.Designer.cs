namespace MB
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.屏幕锁定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.垂直锁定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.水平锁定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.屏幕复位ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_region = new System.Windows.Forms.ToolStripMenuItem();
            this.自由移动ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.颜色ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.背景ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.肃静ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.cmdMenu = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.cmdDown = new System.Windows.Forms.PictureBox();
            this.cmdRight = new System.Windows.Forms.PictureBox();
            this.cmdLeft = new System.Windows.Forms.PictureBox();
            this.cmdup = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1.SuspendLayout();
            this.cmdMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdup)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.屏幕锁定ToolStripMenuItem,
            this.屏幕复位ToolStripMenuItem,
            this.tsmi_region,
            this.自由移动ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.颜色ToolStripMenuItem,
            this.背景ToolStripMenuItem,
            this.肃静ToolStripMenuItem,
            this.退出ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(125, 186);
            // 
            // 屏幕锁定ToolStripMenuItem
            // 
            this.屏幕锁定ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.垂直锁定ToolStripMenuItem,
            this.水平锁定ToolStripMenuItem});
            this.屏幕锁定ToolStripMenuItem.Name = "屏幕锁定ToolStripMenuItem";
            this.屏幕锁定ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.屏幕锁定ToolStripMenuItem.Text = "屏幕锁定";
            this.屏幕锁定ToolStripMenuItem.Visible = false;
            // 
            // 垂直锁定ToolStripMenuItem
            // 
            this.垂直锁定ToolStripMenuItem.Name = "垂直锁定ToolStripMenuItem";
            this.垂直锁定ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.垂直锁定ToolStripMenuItem.Text = "垂直锁定";
            this.垂直锁定ToolStripMenuItem.Click += new System.EventHandler(this.垂直锁定ToolStripMenuItem_Click);
            // 
            // 水平锁定ToolStripMenuItem
            // 
            this.水平锁定ToolStripMenuItem.Name = "水平锁定ToolStripMenuItem";
            this.水平锁定ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.水平锁定ToolStripMenuItem.Text = "水平锁定";
            this.水平锁定ToolStripMenuItem.Click += new System.EventHandler(this.水平锁定ToolStripMenuItem_Click);
            // 
            // 屏幕复位ToolStripMenuItem
            // 
            this.屏幕复位ToolStripMenuItem.Name = "屏幕复位ToolStripMenuItem";
            this.屏幕复位ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.屏幕复位ToolStripMenuItem.Text = "幕布复位";
            this.屏幕复位ToolStripMenuItem.Visible = false;
            this.屏幕复位ToolStripMenuItem.Click += new System.EventHandler(this.屏幕复位ToolStripMenuItem_Click);
            // 
            // tsmi_region
            // 
            this.tsmi_region.Name = "tsmi_region";
            this.tsmi_region.Size = new System.Drawing.Size(124, 22);
            this.tsmi_region.Text = "区域遮幕";
            this.tsmi_region.Visible = false;
            this.tsmi_region.Click += new System.EventHandler(this.tsmi_region_Click);
            // 
            // 自由移动ToolStripMenuItem
            // 
            this.自由移动ToolStripMenuItem.Name = "自由移动ToolStripMenuItem";
            this.自由移动ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.自由移动ToolStripMenuItem.Text = "自由移动";
            this.自由移动ToolStripMenuItem.Visible = false;
            this.自由移动ToolStripMenuItem.Click += new System.EventHandler(this.自由移动ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(121, 6);
            this.toolStripMenuItem1.Visible = false;
            // 
            // 颜色ToolStripMenuItem
            // 
            this.颜色ToolStripMenuItem.Name = "颜色ToolStripMenuItem";
            this.颜色ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.颜色ToolStripMenuItem.Text = "选择颜色";
            this.颜色ToolStripMenuItem.Visible = false;
            this.颜色ToolStripMenuItem.Click += new System.EventHandler(this.颜色ToolStripMenuItem_Click);
            // 
            // 背景ToolStripMenuItem
            // 
            this.背景ToolStripMenuItem.Name = "背景ToolStripMenuItem";
            this.背景ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.背景ToolStripMenuItem.Text = "背景";
            this.背景ToolStripMenuItem.Visible = false;
            this.背景ToolStripMenuItem.Click += new System.EventHandler(this.背景ToolStripMenuItem_Click);
            // 
            // 肃静ToolStripMenuItem
            // 
            this.肃静ToolStripMenuItem.Name = "肃静ToolStripMenuItem";
            this.肃静ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.肃静ToolStripMenuItem.Text = "肃静";
            this.肃静ToolStripMenuItem.Visible = false;
            this.肃静ToolStripMenuItem.Click += new System.EventHandler(this.肃静ToolStripMenuItem_Click);
            // 
            // 退出ToolStripMenuItem
            // 
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.退出ToolStripMenuItem.Text = "退出";
            this.退出ToolStripMenuItem.Visible = false;
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label1.Location = new System.Drawing.Point(58, 69);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(234, 97);
            this.label1.TabIndex = 5;
            this.label1.Text = "肃静";
            this.label1.Visible = false;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "图片文件(*.jpg,*.gif,*.bmp)|*.jpg;*.gif;*.bmp";
            // 
            // cmdMenu
            // 
            this.cmdMenu.BackColor = System.Drawing.Color.Transparent;
            this.cmdMenu.Controls.Add(this.pictureBox3);
            this.cmdMenu.Controls.Add(this.pictureBox1);
            this.cmdMenu.Controls.Add(this.pictureBox2);
            this.cmdMenu.Location = new System.Drawing.Point(285, 239);
            this.cmdMenu.Name = "cmdMenu";
            this.cmdMenu.Size = new System.Drawing.Size(92, 42);
            this.cmdMenu.TabIndex = 15;
            this.cmdMenu.Visible = false;
            this.cmdMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmdMenu_MouseDown);
            this.cmdMenu.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmdMenu_MouseMove);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox3.ErrorImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.ErrorImage")));
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.InitialImage")));
            this.pictureBox3.Location = new System.Drawing.Point(49, -1);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(31, 28);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 15;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(11, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(36, 36);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.ErrorImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.ErrorImage")));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.InitialImage")));
            this.pictureBox2.Location = new System.Drawing.Point(47, 7);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(36, 35);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 14;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox2.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            // 
            // cmdDown
            // 
            this.cmdDown.BackColor = System.Drawing.Color.Transparent;
            this.cmdDown.Cursor = System.Windows.Forms.Cursors.PanNorth;
            this.cmdDown.Image = global::MB.Properties.Resources.down;
            this.cmdDown.Location = new System.Drawing.Point(167, 250);
            this.cmdDown.Name = "cmdDown";
            this.cmdDown.Size = new System.Drawing.Size(30, 31);
            this.cmdDown.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.cmdDown.TabIndex = 4;
            this.cmdDown.TabStop = false;
            this.cmdDown.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmdDown_MouseMove);
            // 
            // cmdRight
            // 
            this.cmdRight.BackColor = System.Drawing.Color.Transparent;
            this.cmdRight.Cursor = System.Windows.Forms.Cursors.PanWest;
            this.cmdRight.Image = global::MB.Properties.Resources.left;
            this.cmdRight.Location = new System.Drawing.Point(346, 115);
            this.cmdRight.Name = "cmdRight";
            this.cmdRight.Size = new System.Drawing.Size(31, 30);
            this.cmdRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.cmdRight.TabIndex = 3;
            this.cmdRight.TabStop = false;
            this.cmdRight.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmdRight_MouseMove);
            // 
            // cmdLeft
            // 
            this.cmdLeft.BackColor = System.Drawing.Color.Transparent;
            this.cmdLeft.Cursor = System.Windows.Forms.Cursors.PanEast;
            this.cmdLeft.Image = global::MB.Properties.Resources.right;
            this.cmdLeft.Location = new System.Drawing.Point(-1, 115);
            this.cmdLeft.Name = "cmdLeft";
            this.cmdLeft.Size = new System.Drawing.Size(31, 30);
            this.cmdLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.cmdLeft.TabIndex = 2;
            this.cmdLeft.TabStop = false;
            this.cmdLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmdLeft_MouseMove);
            // 
            // cmdup
            // 
            this.cmdup.BackColor = System.Drawing.Color.Transparent;
            this.cmdup.Cursor = System.Windows.Forms.Cursors.PanSouth;
            this.cmdup.Image = global::MB.Properties.Resources.up;
            this.cmdup.Location = new System.Drawing.Point(167, -1);
            this.cmdup.Name = "cmdup";
            this.cmdup.Size = new System.Drawing.Size(30, 31);
            this.cmdup.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.cmdup.TabIndex = 0;
            this.cmdup.TabStop = false;
            this.cmdup.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmdup_MouseMove);
            // 
            // frmMain
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(255, 249, 234);
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(376, 276);
            this.Controls.Add(this.cmdMenu);
            this.Controls.Add(this.cmdDown);
            this.Controls.Add(this.cmdRight);
            this.Controls.Add(this.cmdLeft);
            this.Controls.Add(this.cmdup);
            this.Controls.Add(this.label1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.Text = "屏幕幕布";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmMain_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseUp);
            this.contextMenuStrip1.ResumeLayout(false);
            this.cmdMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdup)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.PictureBox cmdup;
        private System.Windows.Forms.PictureBox cmdLeft;
        private System.Windows.Forms.PictureBox cmdRight;
        private System.Windows.Forms.PictureBox cmdDown;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 颜色ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 肃静ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 屏幕锁定ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 垂直锁定ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 水平锁定ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 背景ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 屏幕复位ToolStripMenuItem;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Panel cmdMenu;
        private System.Windows.Forms.ToolStripMenuItem 自由移动ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmi_region;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.ToolStripMenuItem 退出ToolStripMenuItem;
    }
}
