using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia.Core.Control.Controls
{
    /// <summary>
    /// Borderless dialog with its title drawn in the top 38 px and close and minimise boxes, which
    /// the derived forms place. Closing by the box gives DialogResult Cancel.
    /// </summary>
    public class FrmVFourDlg : Form
    {
        protected PictureBox pbxClose;
        protected PictureBox pbxMin;

        public FrmVFourDlg()
        {
            pbxClose = NewBox("×");
            pbxMin = NewBox("—");
            pbxClose.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            pbxMin.Click += (s, e) => WindowState = FormWindowState.Minimized;
            Controls.Add(pbxClose);
            Controls.Add(pbxMin);
            FormBorderStyle = FormBorderStyle.None;
        }

        private PictureBox NewBox(string glyph)
        {
            var box = new PictureBox { Size = new Size(30, 26), Cursor = Cursors.Hand, TabStop = false };
            box.Paint += (s, e) => TextRenderer.DrawText(e.Graphics, glyph, Font, box.ClientRectangle, Color.White);
            return box;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(12, 0, Width - 80, 38), Color.White, TextFormatFlags.VerticalCenter);
        }
    }
}
