/*
 * Tests the searchlight: a lighter form and a dimmed backing form whose Region leaves a hole where
 * the screen stays lit. Call and Get reach non-public methods and fields by reflection and are
 * shared with CurtainTests. Run shows the lighter, pumps pending messages, runs the body and
 * disposes both forms. The tests cover the hole's size from the ini file or its default, dragging
 * and resizing, and the toolbar's shape and zoom buttons.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zonelighter;

namespace TeldaRia.Tests.ScreenTools
{
    [Collection("WinForms")]
    public class SearchlightTests
    {
        internal static object Call(object o, string name, params object[] args)
        {
            // GetMethod by name alone: an overloaded name would throw, and a missing one gives
            // null and a NullReferenceException.
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        internal static T Get<T>(object o, string name)
        {
            // Looks up fields only, never properties.
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        static MouseEventArgs Mouse(int x, int y) => new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);

        // Whether the screen point lies inside the hole (not covered by the dimmed form).
        static bool Lit(frmBack bak, int x, int y)
        {
            Rectangle s = SystemInformation.VirtualScreen;
            // The Region is in form coordinates whose origin is the virtual screen's top-left, so
            // a screen point (0, 10) on a screen starting at (-1920, 0) is tested at (1920, 10).
            return !bak.Region.IsVisible(x - s.X, y - s.Y);
        }

        static void Run(System.Action<frmLighter, frmBack> body)
        {
            var f = new frmLighter();
            // The backing form is taken from the lighter's field and disposed on its own in the
            // finally block as well.
            var bak = Get<frmBack>(f, "bak");
            // DoEvents lets the messages queued by Show run before the body inspects the hole.
            try { f.Show(); Application.DoEvents(); body(f, bak); }
            finally { f.Dispose(); bak.Dispose(); }
        }

        [Fact]
        public void HoleComesFromIniOrDefault()
        {
            string ini = Path.Combine(Application.StartupPath, "obnorix_lighterinfo.ini");
            // With no ini file the hole falls back to 300 by 300.
            File.Delete(ini);
            Run((f, bak) =>
            {
                Assert.Equal(new[] { 300, 300 }, new[] { bak.width, bak.height });
                Assert.True(Lit(bak, bak.left + 150, bak.top + 150));
                Assert.False(Lit(bak, bak.left - 1, bak.top + 150));
            });
            // The file gives 500, 400, 200, 100, a shape word and an opacity of 50%.
            File.WriteAllText(ini, "500\n400\n200\n100\n椭圆\n50%\n");
            try
            {
                Run((f, bak) =>
                {
                    // left 500 - 200 - 20 + 40 (ellipse), top 400 - 100 - 20 + 40.
                    Assert.Equal(new[] { 320, 320, 200, 100 }, new[] { bak.left, bak.top, bak.width, bak.height });
                    Assert.Equal(0.50, bak.Opacity, 2);
                    // The ellipse's centre is (320 + 100, 320 + 50) = (420, 370); (322, 322) lies
                    // in its bounding box but outside the curve.
                    Assert.True(Lit(bak, 420, 370));
                    Assert.False(Lit(bak, 322, 322));
                });
            }
            finally { File.Delete(ini); }
        }

        [Fact]
        public void DragMovesAndResizeGrowsHole()
        {
            Run((f, bak) =>
            {
                int l = bak.left, t = bak.top, fl = f.Left;
                Call(f, "lighter_MouseDown", null, Mouse(10, 10));
                Call(f, "lighter_MouseMove", null, Mouse(15, 12));
                Call(f, "lighter_MouseUp", null, Mouse(15, 12));
                // Dragging from (10, 10) to (15, 12) moves the hole and the lighter by (5, 2).
                Assert.Equal(new[] { l + 5, t + 2, fl + 5 }, new[] { bak.left, bak.top, f.Left });
                Assert.True(Lit(bak, l + 5 + 299, t + 2 + 299));
                // The hole keeps its 300 width: its far corner at +299 is lit, and one pixel left
                // of the new edge is not.
                Assert.False(Lit(bak, l + 4, t + 150));

                Call(f, "frmLighter_MouseDown", null, Mouse(100, 80));
                Call(f, "frmLighter_MouseMove", null, Mouse(150, 110));
                Call(f, "frmLighter_MouseUp", null, Mouse(150, 110));
                // Dragging the lighter itself from (100, 80) to (150, 110) grows the hole by 50
                // and 30, from 300 to 350 and 330.
                Assert.Equal(new[] { 350, 330 }, new[] { bak.width, bak.height });
                Assert.True(Lit(bak, bak.left + 340, bak.top + 320));
            });
        }

        [Fact]
        public void ToolbarShapeAndZoomChangeHole()
        {
            Run((f, bak) =>
            {
                var vbtn = Get<PictureBox>(f, "vbtn");
                var tools = Get<Panel>(f, "pnl_border");
                // Each click toggles the toolbar panel.
                Call(f, "vbtn_Click", vbtn, null);
                Assert.True(tools.Visible);
                Call(f, "vbtn_Click", vbtn, null);
                Assert.False(tools.Visible);

                Call(f, "lbl_shape_Click", null, null);
                Assert.Equal("ellipse", bak.shape);
                // As an ellipse, a point two pixels in from the corner drops out of the hole while
                // the centre stays lit.
                Assert.False(Lit(bak, bak.left + 2, bak.top + 2));
                Assert.True(Lit(bak, bak.left + 150, bak.top + 150));
                Call(f, "pb_Shape_Click", Get<PictureBox>(f, "pb_Shape"), null);
                Assert.Equal("rect", bak.shape);
                Assert.True(Lit(bak, bak.left + 2, bak.top + 2));

                // Zooming grows the hole up and left from its bottom-right corner, within 1..3.
                for (int i = 0; i < 3; i++) Call(f, "pb_bigger_Click", null, null);
                // From 1, three clicks would give 4, but the value stops at 3.
                Assert.Equal(3, bak.multi);
                // left and top stay put while the 900-wide hole ends at left + 300, so it starts
                // at left - 600 and left - 599 is just inside.
                Assert.True(Lit(bak, bak.left - 599, bak.top - 599));
                for (int i = 0; i < 3; i++) Call(f, "pb_smaller_Click", null, null);
                // From 3, three clicks would give 0, but the value stops at 1.
                Assert.Equal(1, bak.multi);
                Assert.False(Lit(bak, bak.left - 1, bak.top + 150));
            });
        }
    }
}
