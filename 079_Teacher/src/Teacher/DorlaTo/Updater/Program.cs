/*
 * Runs the updater as a console entry point. It reads the target program's folder, executable name
 * and silent flag from one '$'-separated argument, then asks UpdateService whether an update
 * exists. It always kills any running copy of the update program. Only after that, and only when
 * an update was found, does it start a new copy of the update program, passing it the target's
 * paths. The static appPath and appName fields carry the parsed argument from Main to StartUpdate.
 */
namespace Teacher.DorlaTo.Updater
{
    using CheckUpdate.Service;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using Teacher.DorlaTo.Updater.Service;

    internal class Program
    {
        private static string appName = "";
        private static string appPath = "";
        private static ILog _logger = LogManager.GetLogger("Updater");

        /// <summary>
        /// Processes are matched by the update program's file name without its extension, so every
        /// running instance with that name is ended.
        /// </summary>
        private static void CheckUpdateService()
        {
            string processName = Path.GetFileNameWithoutExtension(GlobalVariant.Instance.UpdateAppPath);
            foreach (Process proc in Process.GetProcessesByName(processName))
            {
                proc.Kill();
                proc.Close();
                proc.Dispose();
                Trace.WriteLine("系统更新:  关闭存在更新服务");
            }
        }

        /// <summary>
        /// The "common" branch maps to a fixed executable name, and any other branch is returned as
        /// it is.
        /// </summary>
        private static string getAppName(string branch)
        {
            try
            {
                string commonExeName = "示例智慧课堂授课系统.exe";
                Dictionary<string, string> nameSpecial = new Dictionary<string, string>();
                nameSpecial.Add("common", commonExeName);
                return (nameSpecial.ContainsKey(branch) ? nameSpecial[branch] : branch);
            }
            catch
            {
                return branch;
            }
        }

        public static void PrintException(Exception ex)
        {
            if (_logger != null)
            {
                _logger.ErrorFormat("error:{0}", ex.Message);
            }
        }

        public static void PrintLog(string message)
        {
            if (_logger != null)
            {
                _logger.Debug(message);
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            bool isSilence = false;
            if (args.Length >= 1)
            {
                // For example, "1$C:\App$Demo.exe" gives isSilence true, appPath "C:\App" and
                // appName "Demo.exe".
                string[] arr = args[0].Split(new char[] { '$' });
                // Any first part other than exactly "0" turns on silent mode.
                isSilence = arr[0] != "0";
                appPath = arr[1];
                appName = arr[2];
            }
            // With no arguments appName stays empty, so the check runs with an empty product name
            // and not silent. Only a check that is not silent says when there is no update.
            bool updateFlag = UpdateService.Instance.GetUpdateInfo(appName.Replace(".exe", ""), !isSilence);
            // The old update process is killed before a new one may start, so two copies never run
            // at the same time.
            CheckUpdateService();
            if (updateFlag)
            {
                StartUpdate();
            }
        }

        private static void StartUpdate()
        {
            try
            {
                try
                {
                    Process p = new Process();
                    p.StartInfo.FileName = GlobalVariant.Instance.UpdateAppPath;
                    p.StartInfo.WorkingDirectory = new FileInfo(GlobalVariant.Instance.UpdateAppPath).DirectoryName;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    string path = appPath;
                    // When the folder is empty or one character long, nothing is started and no
                    // error is shown.
                    if (path.Length > 1)
                    {
                        // The arguments are the install folder, the full path of the target
                        // executable and the update path, each in quotes so spaces in paths are
                        // kept.
                        p.StartInfo.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\"", path, Path.Combine(path, appName), GlobalVariant.Instance.MbUpdatePath);
                        p.Start();
                    }
                }
                catch (Exception)
                {
                    // Failing to start the update program shows this message instead of ending the
                    // process with an exception.
                    MessageBox.Show("更新程序下载出错");
                }
            }
            finally
            {
            }
        }
    }
}
