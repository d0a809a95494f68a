/*
 * Runs a bundled stream-removal command-line tool against a directory and reports its progress
 * through three events: plain output, error output and exceptions. Unlock first picks the 64-bit
 * or 32-bit tool from streamsDir, then uses IsNtfsDriverFormat to skip non-NTFS drives, then
 * starts the tool hidden with both outputs redirected. Unlock returns as soon as the process
 * starts, and the tool's lines arrive later, on other threads, through the P_ handlers.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using UnlockExeFile.Interface;

namespace UnlockExeFile.Impl
{
    /// <summary>
    /// 解锁文件服务.
    /// </summary>
    [Export(typeof(IUnlockService))]
    public class UnlockService : IUnlockService
    {

        public event Action<string> OutputDataReceived = null;
        public event Action<string> ErrorDataReceived = null;
        public event Action<Exception> ErrorReceived = null;

        /// <summary>
        /// 接收到正常信息.
        /// </summary>
        protected virtual void OnOutputDataReceived(string data)
        {
            // Exceptions thrown by subscribers are swallowed so they cannot escape into Unlock or
            // the process's output-reading thread.
            try
            {
                if (this.OutputDataReceived != null)
                    this.OutputDataReceived(data);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 接收到错误信息.
        /// </summary>
        protected virtual void OnErrorDataReceived(string data)
        {
            try
            {
                if (this.ErrorDataReceived != null)
                    this.ErrorDataReceived(data);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 接收到应用程序内部错误.
        /// </summary>
        protected virtual void OnErrorReceived(Exception e)
        {
            try
            {
                if (this.ErrorReceived != null)
                    this.ErrorReceived(e);
            }
            catch (Exception)
            {
            }
        }

        public void Unlock(string streamsDir, string mainExeDir)
        {
            // Despite its name, binDir is the full path of the tool executable, chosen by the OS
            // bitness rather than the process bitness.
            string binDir = Path.Combine(streamsDir, Environment.Is64BitOperatingSystem ? "streams64.exe" : "streams.exe");

            if (!File.Exists(binDir))
            {
                OnErrorReceived(new FileNotFoundException(string.Format("{0}文件不存在.", binDir)));
                return;
            }

            if (!this.IsNtfsDriverFormat(mainExeDir))
            {
                OnOutputDataReceived("只有NTFS文件系统才需要解锁.");
                return;
            }
            var toolArgumentsFormat = "-s -d /accepteula {0}";

            try
            {
                // Trailing backslashes are doubled before the closing quote, so standard argument
                // parsing does not read them as escaping it. For example, C:\App\ has one trailing
                // backslash and becomes "C:\App\\", which parses back to C:\App\.
                var processStartInfo = new ProcessStartInfo(binDir, string.Format(toolArgumentsFormat, "\"" + mainExeDir + new string('\\', mainExeDir.Length - mainExeDir.TrimEnd('\\').Length) + "\""));
                // Redirecting output requires UseShellExecute to be false.
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardError = true;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;


                // EnableRaisingEvents is needed for Exited to fire.
                var process = new Process { EnableRaisingEvents = true };
                process.OutputDataReceived += new DataReceivedEventHandler(P_OutputDataReceived);
                process.ErrorDataReceived += new DataReceivedEventHandler(P_ErrorDataReceived);
                process.Exited += P_Exited;
                process.StartInfo = processStartInfo;

                process.Start();
                // Asynchronous reads can only begin after Start.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

            }
            catch (Exception e)
            {
                OnErrorReceived(e);
            }

        }

        void P_Exited(object sender, EventArgs e)
        {
        }

        void P_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // At end of stream e.Data is null, which string.Format renders as empty text.
            OnErrorDataReceived(string.Format("【解锁处理】.ErrorData:{0}", e.Data));
        }

        void P_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
           OnOutputDataReceived(string.Format("【解锁处理】.OutputData:{0}", e.Data));
        }

        /// <summary>
        /// 是否是ntfs驱动盘.
        /// </summary>
        public bool IsNtfsDriverFormat(string dir)
        {
            foreach (var drive in DriveInfo.GetDrives())
            {
                // Only drives whose root name, such as C:\, prefixes dir case-insensitively have
                // DriveFormat read, because && short-circuits. A relative path matches no drive
                // and yields false.
                if (dir.StartsWith(
                    drive.Name, StringComparison.OrdinalIgnoreCase) && 
                    drive.DriveFormat.Equals("NTFS", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
