/*
 * Launches a helper process, waits until it accepts TCP connections on local port 7017, then talks
 * to it over HTTP through HttpClient. StartNodeService runs the executable with one quoted
 * argument, logs its output lines, polls the port every 500 ms and posts a ScreenBroadcast with
 * broadcasting off. SetMediaServiceConfig waits for the same port before posting. StopNodeService
 * posts to the shutdown endpoint.
 */
using INodeService;
using log4net;
using NodeService.Model;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NodeService
{
    /// <summary>
    /// Exported through MEF, so a composition container can supply this class wherever
    /// INodeService.INodeService is imported.
    /// </summary>
    [Export(typeof(INodeService.INodeService))]
    public class NodeService : INodeService.INodeService
    {
        private readonly ILog Log = LogManager.GetLogger("Node");
        public void StartNodeService(string nodeExeFileFullName, string argument, string localIP)
        {
            // The argument file is checked first, so a missing argument throws
            // FileNotFoundException even when the executable is also missing.
            if(!File.Exists(argument))
            {
                throw new FileNotFoundException(argument);
            }
            if (File.Exists(nodeExeFileFullName))
            {
                ProcessStartInfo pro = new ProcessStartInfo(nodeExeFileFullName, "\"" + argument + "\"");
                pro.RedirectStandardError = true;
                pro.RedirectStandardOutput = true;
                pro.RedirectStandardInput = true;
                pro.StandardOutputEncoding = Encoding.UTF8;
                pro.StandardErrorEncoding = Encoding.UTF8;
                pro.UseShellExecute = false;
                pro.CreateNoWindow = true;
                Process process = new Process() { StartInfo = pro, EnableRaisingEvents = true };
                process.ErrorDataReceived += Process_ErrorDataReceived;
                process.OutputDataReceived += Process_OutputDataReceived;
                process.Start();
                // Asynchronous reads can only begin after Start, and without them the handlers
                // never fire.
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
                // This loop has no timeout; if the helper keeps running but never listens, the
                // calling thread waits forever, polling every 500 ms. If the helper exits, it throws.
                while (!IsNodePortOpen())
                {
                    if (process.HasExited)
                    {
                        throw new Exception("Node服务进程已退出.7017端口不可用!");
                    }
                    Log.Info("Node服务未启动.7017端口暂不可用.正在尝试连接...");
                    Thread.Sleep(500);
                }

                Log.Info("Node服务已经启动且7017端口可用");
                // The reply, including any error text from HttpClient, is ignored. ffmpeg is
                // pointed at ffmpeg.exe in the executable's directory.
                HttpClient.Post("/classroomControl", new ScreenBroadcast()
                {
                    ffmpeg = Path.Combine(Path.GetDirectoryName(nodeExeFileFullName), "ffmpeg.exe"),
                    vlc = "",
                    on = false,
                    url = localIP
                }, Encoding.UTF8);
            }
            else
            {
                throw new Exception("node.exe文件丢失.导致程序功能不可用!");
            }
        }
        private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // e.Data is null when the stream closes, which logs an empty value.
            Log.Debug(string.Format("NodeOutputData:{0}", e.Data));
        }
        private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            Log.Debug(string.Format("NodeErrorData:{0}", e.Data));
        }
        private static bool IsNodePortOpen()
        {
            IPEndPoint point = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 7017);
            try
            {
                TcpClient tempTcpClient = new TcpClient();
                tempTcpClient.Connect(point);
                tempTcpClient.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void StopNodeService()
        {
            // Uses the full-URL overload with an empty body; the result is discarded and the
            // process is not waited on.
            HttpClient.Post("http://localhost:7017/shutdown");
        }

        public void SetMediaServiceConfig(string ffmpegCmd,string dataDir)
        {
            // Unlike StartNodeService, this loop has no process to check, so it waits for as long
            // as the port stays closed.
            while (!IsNodePortOpen())
            {
                Log.Info("Node服务未启动.7017端口暂不可用.正在尝试连接...");
                Thread.Sleep(500);
            }
            string result = HttpClient.Post("/mediaServiceConfig", new MediaServiceConfig()
            {
                ffmpegCmd = ffmpegCmd,
                dataDir = dataDir
            }, Encoding.UTF8);
            // An empty reply is logged as success. Anything else, including an exception message
            // returned by HttpClient, is logged verbatim.
            Log.Info(string.Format("配置媒体服务请求SetMediaServiceConfig返回结果:{0}", string.IsNullOrEmpty(result) ? "成功" : result));
        }
    }
}
