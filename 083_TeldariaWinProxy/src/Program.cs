using System;
using System.Windows.Forms;
using TeldaRia.Core.Common.Domain;

namespace Teldaria.WinProxy
{
    static class Program
    {
        /// <summary>
        /// Started with the id of the platform's process, which it keeps a working proxy for.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0)
                DomainHelper.SetDomainValue("process", args[0]);
            Application.Run(new Form1());
        }
    }
}
