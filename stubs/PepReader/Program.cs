// Stand-in for the PEP (人教) digital textbook reader, which its installer registers as the
// pep.URL handler (HKCR\pep.URL\shell\open\command: "<reader>" "%1") and which 061 starts with a
// microclass://classroom... address. "PepReader.exe --register" writes that registration (Mono
// keeps HKCR under /etc/mono/registry, or $MONO_REGISTRY_PATH); otherwise it shows the address until
// it is closed.
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PepReader
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--register")
            {
                using (var key = Registry.ClassesRoot.CreateSubKey(@"pep.URL\shell\open\command"))
                {
                    key.SetValue("", "\"" + typeof(Program).Assembly.Location + "\" \"%1\"");
                }
                return;
            }
            Application.Run(new Form { Text = "人教数字教材", Controls = { new Label { Dock = DockStyle.Fill, Text = string.Join(" ", args) } } });
        }
    }
}
