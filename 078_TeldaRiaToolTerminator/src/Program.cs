using System;
using Valtetro.RestLib;

namespace TeldaRia.Tool.Terminator
{
    class Program
    {
        static void Main(string[] args)
        {
            // Processes are ended before the ticket is checked, so they end even with no
            // arguments.
            ProcessKiller.Kill();
            if (args == null || args.Length == 0)
                return;

            try
            {
                Log.Logger.Debug("已收到退出票据");
                // Only the first argument is used as the ticket; extra arguments are ignored.
                HttpHelper.LogOut(args[0]);
            }
            catch (Exception exp)
            {
                Log.Logger.Error(exp);
            }
        }
    }
}
