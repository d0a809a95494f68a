using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zonelighter
{
    /// <summary>
    /// 模拟桌面面板: the dimmed full-screen form behind the searchlight. All but the hole is covered;
    /// the hole is (left, top, width, height) in screen coordinates, scaled by multi about its
    /// bottom-right corner where the searchlight's toolbar hangs. border, a ring bwidth wide round the
    /// hole, is a window of its own so that the cover's opacity does not dim it.
    /// </summary>
    public class frmBack : Form
    {
        public string shape = "rect";
        public int bwidth, width, height, left, top, multi = 1;
        public frmLighter searchlight;
        public Control border = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, ShowInTaskbar = false, BackColor = Color.FromArgb(24, 148, 190) };

        public frmBack()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Bounds = SystemInformation.VirtualScreen;
            BackColor = Color.Black;
            Opacity = 0.75;
            ShowInTaskbar = false;
            TopMost = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The searchlight stays above the cover; a resize drag on it only sets searchlight.clear
            // and repaints it, so the hole follows its paints while clear is set.
            searchlight.Owner = this;
            searchlight.Paint += (s, a) => { if (searchlight.clear) DrawHole(); };
        }

        /// <summary>Cuts the hole out of the cover and rings it with the border.</summary>
        public void DrawHole()
        {
            Rectangle s = SystemInformation.VirtualScreen;
            Rectangle h = new Rectangle(left - s.X + width - width * multi, top - s.Y + height - height * multi, width * multi, height * multi);
            Rectangle o = Rectangle.Inflate(h, bwidth, bwidth);
            Region r = new Region(new Rectangle(0, 0, s.Width, s.Height));
            r.Exclude(HolePath(h));
            Region = r;
            Invalidate();
            border.Bounds = new Rectangle(o.X + s.X, o.Y + s.Y, o.Width, o.Height);
            Region b = new Region(HolePath(new Rectangle(0, 0, o.Width, o.Height)));
            b.Exclude(HolePath(new Rectangle(bwidth, bwidth, h.Width, h.Height)));
            border.Region = b;
            if (((Form)border).Owner == null)
                ((Form)border).Show(this);
        }

        private GraphicsPath HolePath(Rectangle r)
        {
            GraphicsPath p = new GraphicsPath();
            if (shape == "ellipse")
                p.AddEllipse(r);
            else if (shape == "3angle")
                p.AddPolygon(new[] { new Point(r.X + r.Width / 2, r.Y), new Point(r.Right, r.Bottom), new Point(r.X, r.Bottom) });
            else if (shape == "5angle")
            {
                PointF[] pts = new PointF[5];
                for (int i = 0; i < 5; i++)
                {
                    double a = (i * 72 - 90) * Math.PI / 180;
                    pts[i] = new PointF(r.X + r.Width / 2f * (1 + (float)Math.Cos(a)), r.Y + r.Height / 2f * (1 + (float)Math.Sin(a)));
                }
                p.AddPolygon(pts);
            }
            else
                p.AddRectangle(r);
            return p;
        }
    }
}
