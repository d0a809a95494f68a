/*
 * A borderless, topmost WinForms dialog that paints its own title band. The band is a TopColor
 * rectangle TopHeight pixels tall with the caption drawn in it, plus an optional one-pixel border
 * and a close box drawn as a cross. The icon, button and splitter controls start hidden for
 * subclasses to show.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia.Core.Control
{
    /// <summary>
    /// 大消息框基类: a borderless dialog with a coloured top band holding its caption, a close
    /// button, a splitter and an icon (as 079's TeldaRia.Updater.Controls.FrmBaseBigMsgDlg, plus the
    /// band height and caption alignment).
    /// </summary>
    public class FrmBaseBigMsgDlg : Form
    {
        protected PictureBox pbxClose = new PictureBox { Name = "pbxClose", Size = new Size(15, 15), Location = new Point(272, 15), Anchor = AnchorStyles.Top | AnchorStyles.Right, BackColor = Color.Transparent, Cursor = Cursors.Hand };
        protected PictureBox pspliter = new PictureBox { Name = "pspliter", Size = new Size(14, 30), Anchor = AnchorStyles.Top | AnchorStyles.Right, Visible = false };
        protected PictureBox pctIco = new PictureBox { Name = "pctIco", Size = new Size(15, 17), Location = new Point(16, 19), Visible = false };
        protected Button btnIco = new Button { Name = "btnIco", Size = new Size(16, 16), FlatStyle = FlatStyle.Flat, Visible = false };

        public Color TopColor { get; set; } = Color.Gray;

        /// <summary>
        /// When this stays Color.Empty, which is the default, no border is drawn.
        /// </summary>
        public Color StrokeColor { get; set; }

        public int TopHeight { get; set; } = 44;

        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;

        public FrmBaseBigMsgDlg()
        {
            FormBorderStyle = FormBorderStyle.None;
            TopMost = true;
            pbxClose.Click += (s, e) => Close();
            pbxClose.Paint += (s, e) =>
            {
                // The cross is drawn in ForeColor at 2 px, corner to corner with a 2 px inset.
                using (var pen = new Pen(ForeColor, 2))
                {
                    e.Graphics.DrawLine(pen, 2, 2, pbxClose.Width - 3, pbxClose.Height - 3);
                    e.Graphics.DrawLine(pen, pbxClose.Width - 3, 2, 2, pbxClose.Height - 3);
                }
            };
            Controls.AddRange(new System.Windows.Forms.Control[] { pctIco, btnIco, pspliter, pbxClose });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(TopColor))
                e.Graphics.FillRectangle(brush, 0, 0, Width, TopHeight);
            if (!StrokeColor.IsEmpty)
                using (var pen = new Pen(StrokeColor))
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            // ContentAlignment uses one bit per cell. 0x222 covers TopCenter, MiddleCenter and
            // BottomCenter, 0x444 covers the three Right values, and anything else aligns left.
            // The vertical part is ignored, because the caption is always centred in the band.
            var align = ((int)TextAlign & 0x222) != 0 ? TextFormatFlags.HorizontalCenter : ((int)TextAlign & 0x444) != 0 ? TextFormatFlags.Right : TextFormatFlags.Left;
            // The caption box is inset 15 px on each side, so a 300 px wide dialog gets 270 px for
            // text.
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(15, 0, Width - 30, TopHeight), ForeColor, align | TextFormatFlags.VerticalCenter);
        }
    }
}
