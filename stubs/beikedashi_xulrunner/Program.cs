// Stand-in for the courseware browser beikedashi_xulrunner.exe that 031 (我的课件) starts from
// Plugins\Menus\MyCourseware with one argument, classroom:{"user_id":..,"org_account":..}: a window
// that shows the address it was opened with until it is closed.
using System;
using System.Windows.Forms;

namespace Beikedashi
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new Form { Text = "我的课件", Controls = { new Label { Dock = DockStyle.Fill, Text = string.Join(" ", args) } } });
        }
    }
}
