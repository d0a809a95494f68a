// Stand-in for Windows Explorer (%windir%\explorer.exe), which 051 (课堂文件) starts with a folder.
// Mono's Windows folder is empty, so 051 starts explorer.exe from the working directory: this one
// lies at the root of the install tree, where start.sh runs the program. It shows the folder's
// files until it is closed.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Explorer
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
            var list = new ListBox { Dock = DockStyle.Fill };
            if (Directory.Exists(folder))
            {
                list.Items.AddRange(Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).ToArray<object>());
            }
            Application.Run(new Form { Text = folder, Controls = { list } });
        }
    }
}
