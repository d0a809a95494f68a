/*
 * Entry point. It allows one instance through a named mutex, then builds a second AppDomain that
 * shares the base directory and configuration. Inside that domain it loads settings, unlocks
 * files, and calls App.Init and then App.Start.
 */
using System;
using System.Windows.Forms;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Logger;
using System.Runtime.ExceptionServices;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.IO;
using System.Security.Policy;
using System.Security.Principal;
using System.Threading;

namespace TeldaRia.Core.Platform
{
    public class Program
    {
        [STAThread]
        static void Main(string[] s) {
            bool isApplicationRun;
            // The mutex is named after the product, and isApplicationRun is true only when this
            // process created it. The mutex is held until Run returns, after the message loop
            // ends.
            using (Mutex mutex = new Mutex(true, Application.ProductName, out isApplicationRun))
            {
                // A single "restart" argument skips the mutex check, so the app starts even while
                // another instance holds the mutex.
                if (s.Length == 1 && s[0] == "restart") {
                    Run();
                    return;
                }

                if (isApplicationRun) {
                    Run();
                }
            }
        }

        static void Run()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppDomain domain = CreateDomain();
            domain.UnhandledException += NewDomain_UnhandledException;
            // The delegate runs in the new domain, so App's static instance and the GlobalVariant
            // values set there belong to that domain.
            domain.DoCallBack(() =>
            {
                // Settings must be loaded before Init, because the patch check reads its download
                // path from configuration.
                ConfigAppSettingsHelper.GetInstance().Load();
                UnlockFile.Instance.Unlock(Directory.GetCurrentDirectory());
                App.Instance.Init();
                App.Instance.Start();
            });
        }

        static AppDomain CreateDomain()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationName = "Shadow";
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.CachePath = setup.ApplicationBase;
            // Shadow copying is off, so assemblies load directly from the base directory.
            setup.ShadowCopyFiles = "false";
            setup.ShadowCopyDirectories = setup.ApplicationBase;
            setup.DisallowBindingRedirects = false;
            setup.DisallowCodeDownload = true;
            setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

            Evidence ev = AppDomain.CurrentDomain.Evidence;
            // The new domain reuses the current domain's evidence.
            return AppDomain.CreateDomain("应用程序主域", ev, setup);
        }

        static void NewDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Logs whether the runtime will terminate, along with the exception.
            Log.Error(string.Format("发现未被捕获的异常,应用程序即将终止:{0}", e.IsTerminating), e.ExceptionObject as Exception);
        }

        static void NewDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            Log.Error(e.Exception);
        }
    }
}
