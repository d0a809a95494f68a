/*
 * Entry point that allows one running copy per product name, then hosts the whole application
 * inside a second AppDomain. Inside that domain it loads configuration, unlocks files in the
 * current directory, runs App.Init and App.Start, and after the message loop ends relaunches the
 * executable if the IsRestart domain flag is set. Handlers on the new domain log every thrown
 * exception and, on an unhandled one, close the teaching record before logging.
 */
using System;
using System.Windows.Forms;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Domain;
using TeldaRia.Core.Common.Extension;
using MsgBox = TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Services;
using AppDomain = System.AppDomain;
using System.IO;
using TeldaRia.Core.Interface.Model;
using TeldaRia;
using TeldaRia.Core.Platform;
using System.Reflection;
using System.Threading;
using System.Runtime.ExceptionServices;
using TeldaRia.Core.WebBrowser;

namespace TeldaRia.Core.Platform
{
    public class Program
    {
        /// <summary>
        /// 当前程序应用程序的主入口点.
        /// </summary>
        [STAThread]
        static void Main(string[] s)
        {
            bool createNew;

            // createNew is false when another process already holds a mutex with this name; the
            // mutex is held until Run returns.
            using (new Mutex(true, Application.ProductName, out createNew))
            {
                if (createNew)
                {
                    Run();
                }
                else
                {
                    // The second copy only shows this message and exits.
                    MsgBox.MessageBoxDlg.Show("当前程序已运行!");
                }
            }
        }

        private static void Run()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppDomain newDomain = CreateDomain();
            // Attached before DoCallBack so exceptions during configuration and Init are also
            // seen.
            newDomain.FirstChanceException += NewDomain_FirstChanceException;
            newDomain.UnhandledException += NewDomain_UnhandledException;
            try
            {
                // Runs in the new domain, so App's static constructor and GlobalVariant values are
                // set up there.
                newDomain.DoCallBack(() =>
                {
                    //读取应用程序配置相关信息
                    ConfigAppSettingsHelper.GetInstance().Load();

                    UnlockFile.Instance.Unlock(Directory.GetCurrentDirectory());
                    //初始化app程序数据
                    App.Instance.Init();

                    //启动app
                    App.Instance.Start();

                    //重启app  
                    Restart();
                });
            }
            catch (Exception e)
            {
                // Exceptions that cross back from the callback are only written to the console.
                Console.WriteLine(e.Message);
            }
        }

        private static bool IsRestart
        {
            get
            {
                return DomainHelper.GetDomainValue<bool>("IsRestart");
            }
            set
            {
                DomainHelper.SetDomainValue("IsRestart", value);
            }
        }

        /// <summary>
        /// Reached after App.Start returns; waits 500 ms, then starts the executable of the running
        /// assembly as a new process.
        /// </summary>
        private static void Restart()
        {
            if (IsRestart)
            {
                Thread.Sleep(500);
                System.Diagnostics.Process.Start(Assembly.GetExecutingAssembly().Location);
            }
        }

        /// <summary>
        /// Builds a domain on the same base directory and configuration file as the current one,
        /// with shadow copying off and code download disallowed, reusing the current domain's
        /// evidence.
        /// </summary>
        private static AppDomain CreateDomain()
        {
            //创建AppDomainSetup对象
            AppDomainSetup setup = new AppDomainSetup();
            //使用该对象指定应用程序域的名称
            setup.ApplicationName = "Shadow";
            //指定应用程序所在的目录
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            //指定应用程序域的影子复制文件路径
            setup.CachePath = setup.ApplicationBase;
            //设置为不启用影子复制
            setup.ShadowCopyFiles = "false";
            //指定启用影子复制的目录
            setup.ShadowCopyDirectories = setup.ApplicationBase;
            //是否禁用应用程序的运行时绑定策略.
            setup.DisallowBindingRedirects = false;
            //是否禁用应用程序的代码下载功能，将远程文档的代码下载到本地.
            setup.DisallowCodeDownload = true;
            //指定应用程序域的配置文件.
            setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            //设置应用程序的安全策略属性
            System.Security.Policy.Evidence baseEvidence = AppDomain.CurrentDomain.Evidence;
            //（1）通过AppDomain类的静态方法CreateDomain( ) 创建应用程序域实例
            return AppDomain.CreateDomain("应用程序主域", baseEvidence, setup);
        }


        static void NewDomain_UnhandledException(Object sender, UnhandledExceptionEventArgs e)
        {
            TeachRecord record = new TeachRecord()
            {
                EndTime = DateTime.Now.ToUnixStamp(),
                TeachID = GlobalVariant.TeachRecordID
            };

            TeachRecordService.Instance.EndRecord(record);

            // The message includes IsTerminating; the cast yields null when the thrown object is
            // not an Exception.
            Logger.Log.Error(string.Format("发现未被捕获的异常,应用程序即将终止:{0}", e.IsTerminating), e.ExceptionObject as System.Exception);
        }


        /// <summary>
        /// First-chance exceptions fire even for exceptions later caught, such as those swallowed
        /// around BeforeInit, so all of them reach the log.
        /// </summary>
        static void NewDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            //捕抓所有异常.

            Logger.Log.Error(e.Exception);
        }
    }
}
