/*
 * Hosts the application as a single instance that the static constructor creates and registers in
 * GlobalVariant along with the base and image directories. Init must run before Start. Init checks
 * for a runtime patch, raises BeforeInit, adds three assemblies as MEF catalogs, composes this
 * object's imports and starts the CEF browser kernel. Start then runs the imported login form as
 * the Windows Forms message loop. Exit raises BeforeExit, shuts down CEF, ends the loop, logs out
 * and launches an external cleanup tool.
 */
using System;
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Common.Logger;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Control.Controls.MsgBox;
using System.IO;
using System.Diagnostics;
using TeldaRia.Core.Authenticate;
using TeldaRia.Core.WebBrowser;
using TeldaRia.Core.Platform.Model;

namespace TeldaRia.Core.Platform
{
    public class App : IApp
    {
        private static App _instance;

        /// <summary>
        /// Filled by PartLoader.ComposeParts in Init. Because AllowDefault is set, it stays null
        /// when no export matches, and Start then returns without running a message loop.
        /// </summary>
        [Import(typeof(ILoginView), AllowDefault = true, AllowRecomposition = true)]
        private ILoginView _loginView;

        public event Action BeforeExit;

        public event Action BeforeInit;

        /// <summary>
        /// Subscriber exceptions are caught so that Exit continues. If one handler throws, any
        /// handlers after it in the delegate list do not run.
        /// </summary>
        protected virtual void OnBeforeExit()
        {
            try
            {
                if (BeforeExit != null)
                    BeforeExit();
            }
            catch(Exception ex)
            {

            }
        }

        protected virtual void OnBeforeInit()
        {
            try
            {
                if (BeforeInit != null)
                    BeforeInit();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs before Instance is first read, so Root and ImagePath are already set when Init is
        /// called.
        /// </summary>
        static App()
        {
            _instance = new App();
            GlobalVariant.Root = AppDomain.CurrentDomain.BaseDirectory;
            GlobalVariant.ImagePath = Path.Combine(GlobalVariant.Root, "Image");
            GlobalVariant.SetValue<IApp>(GlobalObjDefine.App, _instance);
        }

        public static App Instance { get { return _instance; } }

        public void Start()
        {
            Log.Info("启动框架");
            // Application.Run blocks until the form closes or Application.Exit is called.
            if(null != _loginView)
                System.Windows.Forms.Application.Run((System.Windows.Forms.Form)_loginView);
        }

        public void Exit()
        {
            // BeforeExit handlers run while CEF is still alive, and CEF is shut down before the
            // message loop is ended.
            OnBeforeExit();
            ShutdownCef();
            System.Windows.Forms.Application.Exit();
            AuthenticateObject.Logout();
            StartReleaseApplication();
        }
        /// <summary>
        /// 启动资源释放程序
        /// </summary>
        private void StartReleaseApplication()
        {
            app_user user = GlobalVariant.GetUser();
            // With no logged-in user, no cleanup process is started.
            if (null == user)
                return;
            ParameterObject para = new ParameterObject();
            para.Host = ConfigAppSettingsHelper.GetInstance().GetStringValue("host", "");
            para.Uid = user.id;
            para.ProcessIds = GlobalVariant.GetRunningProcessIds();
            try
            {
                // Double quotes are swapped for single quotes and the whole string is wrapped in
                // quotes, so the JSON travels as one argument: {"Uid":"7"} becomes "{'Uid':'7'}".
                string paraStr = "\"" + Newtonsoft.Json.JsonConvert.SerializeObject(para).Replace("\"", "'") + "\"";
                string path = Path.Combine(GlobalVariant.Root, "Tools", "Terminator", "TeldaRia.Tool.Terminator.exe");
                Process.Start(new ProcessStartInfo(path, paraStr) { WorkingDirectory = Path.GetDirectoryName(path) });
            }
            catch(Exception e)
            {
                Log.Error("调用资源清理程序异常.", e);
            }
        }

        public void LoginOut()
        {
            // Resets the login view and recomposes its imports, then shows it again.
            _loginView.Reset();
            PartLoader.ComposeParts(_loginView);
            _loginView.ShowView();
        }
        public void Init()
        {
            if(!CheckKb2468871())
            {
                // Environment.Exit ends the process, so the return is never reached.
                Environment.Exit(0);
                return;
            }           
            OnBeforeInit();
            PartLoader.AddAssemblyCatalog(System.Reflection.Assembly.Load("SysAccessCtrl.Impl"));
            PartLoader.AddAssemblyCatalog(System.Reflection.Assembly.Load("NginxService"));
            PartLoader.AddAssemblyCatalog(System.Reflection.Assembly.Load("TeldaRia.View.Login"));
            // This fills _loginView from the catalogs added just above, so it must come after
            // them.
            PartLoader.ComposeParts(this);
            Log.Info("框架初始化完成");
            StartCef();
        }

        /// <summary>
        /// Used by Exit to log the user out.
        /// </summary>
        IAuthenticate AuthenticateObject = new SysAuthenticate();

        private bool CheckKb2468871()
        {
            // Returns true when the patch is present. Otherwise it shows a modal warning, opens
            // the download in Internet Explorer and returns false, which makes Init end the
            // process.
            if (PermissionLoadHelper.Instance.IsKb2468871Installed())
                return true;

            MessageBoxDlg box = new MessageBoxDlg();
            box.InitialData("您需要下载并安装补丁,\r\n否则无法正常显示菜单.\r\n点击【确定】下载补丁.",
                "警告",
                System.Windows.Forms.MessageBoxButtons.OK,
                MessageBoxDlgIcon.Warning,
                false);
            box.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            box.ShowInTaskbar = false;
            box.ShowDialog();
            // The download folder comes from configuration, and the file name is picked by OS
            // bitness.
            string path = Path.Combine(ConfigAppSettingsHelper.GetInstance().GetStringValue(GlobalObjDefine.Kb2468871, ""),
                Environment.Is64BitOperatingSystem ? "NDP40-KB2468871-v2-x64.exe" : "NDP40-KB2468871-v2-x86.exe");
            Process.Start("iexplore.exe", path);
            return false;
        }

        private void StartCef()
        {
            IAppBrowseManager m = new AppBrowseManager();
            m.BrowserManager = new BrowserManager(BrowserType.CEF);
            m.BrowserManager.KernelInit();
            m.BrowserManager.KernelStart("16");
            m.BrowserManager.BrowserInit();
            // Published under GlobalObjDefine.Browser so that other components can reach the
            // browser manager.
            GlobalVariant.SetValue<IAppBrowseManager>(GlobalObjDefine.Browser, m);
        }

        private void ShutdownCef()
        {
            Xilium.CefGlue.CefRuntime.Shutdown();
        }
    }
}
