/*
 * Drives the full-screen curtain form through its edge handles and its Escape key, reaching the
 * private handlers with the reflection helpers of SearchlightTests.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MB;
using Xunit;
using static TeldaRia.Tests.ScreenTools.SearchlightTests;

namespace TeldaRia.Tests.ScreenTools
{
    [Collection("WinForms")]
    public class CurtainTests
    {
        static MouseEventArgs Mouse(int x, int y) => new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);

        [Fact]
        public void CurtainCoversScreenAndEdgeHandlesShrinkOrGrowIt()
        {
            using (var f = new frmMain())
            {
                f.Show();
                Size s = SystemInformation.VirtualScreen.Size;
                Assert.True(f.TopMost);
                Assert.Equal(new Rectangle(Point.Empty, s), f.Bounds);

                // Each handle shifts its edge by the mouse offset: top +100, left +50, right -150,
                // bottom -200, so width is W - 50 - 150 and height H - 100 - 200.
                Call(f, "cmdup_MouseMove", null, Mouse(0, 100));
                Call(f, "cmdLeft_MouseMove", null, Mouse(50, 0));
                Call(f, "cmdRight_MouseMove", null, Mouse(-150, 0));
                Call(f, "cmdDown_MouseMove", null, Mouse(0, -200));
                Assert.Equal(new Rectangle(50, 100, s.Width - 200, s.Height - 300), f.Bounds);
                var down = Get<PictureBox>(f, "cmdDown");
                // The bottom handle follows the bottom edge after a resize.
                Assert.Equal(f.Height - down.Height, down.Top);

                // Bottom +80 gives H - 300 + 80 = H - 220; left -20 moves the edge to 30 and
                // widens the form to W - 180.
                Call(f, "cmdDown_MouseMove", null, Mouse(0, 80));
                Call(f, "cmdLeft_MouseMove", null, Mouse(-20, 0));
                Assert.Equal(new Rectangle(30, 100, s.Width - 180, s.Height - 220), f.Bounds);
                // Growing stops at the screen edge.
                Call(f, "cmdDown_MouseMove", null, Mouse(0, 5000));
                Assert.Equal(s.Height, f.Bottom);
            }
        }

        [Fact]
        public void EscClosesCurtain()
        {
            var f = new frmMain();
            f.Show();
            // A key-down message for Escape, passed with the key data as ProcessCmdKey takes them.
            var args = new object[] { Message.Create(f.Handle, 0x100, (IntPtr)(int)Keys.Escape, IntPtr.Zero), Keys.Escape };
            // The form is not wrapped in using because Escape is expected to dispose it.
            Call(f, "ProcessCmdKey", args);
            Assert.True(f.IsDisposed);
        }
    }
}
