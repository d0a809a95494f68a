using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia.Core.Control
{
    /// <summary>
    /// 提示框: a small borderless prompt that closes itself.
    /// </summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// Shows text in a prompt of width x height pixels at the screen centre for two seconds.
        /// </summary>
        public static void Show(string text, int width, int height)
        {
            var tip = new Form { Text = text, FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false, TopMost = true, BackColor = Color.FromArgb(60, 60, 60), Size = new Size(width, height) };
            tip.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter });
            var timer = new Timer { Interval = 2000 };
            timer.Tick += (s, e) => { timer.Dispose(); tip.Close(); };
            tip.Show();
            timer.Start();
        }
    }
}
