/*
 * Bootstraps and tears down the application through one shared App instance, publishing it and
 * other process-wide values through GlobalVariant. Init must run before Start: Init raises
 * BeforeInit, composes the plug-ins under Plugins\Platform into this instance to fill MainView and
 * RecordInClass, starts permission loading and record upload, and brings up the CEF browser. Start
 * shows the main view and blocks in the message loop. Exit ends the teaching record, raises
 * BeforeExit, shuts down CEF and the answer device, stops the message loop, and finally launches
 * an external cleanup tool.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Extension;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;
using System.Windows.Forms;
using MsgBox = TeldaRia.Core.Control.Controls.MsgBox;
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.WebBrowser;
using TeldaRia.Core.Platform.Model;
using Constant = TeldaRia.Core.Common.Constant;
using System.IO;
using Xilium.CefGlue;
using TeldaRia.App.AnswerDevice.Service;

namespace TeldaRia.Core.Platform
{
    /// <summary>
    /// Thin holder for an IAnswerDevice; App builds a new one on each device call and keeps none of
    /// them.
    /// </summary>
    class AnswerDeviceService : IAnswerDeviceService
    {
        public IAnswerDevice AnswerDevice { get; set; }
    }

    /// <summary>
    /// 应用程序数据类
    /// </summary>
    public class App : IApp
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so _instance already
        /// exists when it is published as the IApp below.
        /// </summary>
        private static App _instance = new App();

        /// <summary>
        /// Runs once, before any member of App is first used, so GlobalVariant holds the root path,
        /// image path, App instance and process id before Init.
        /// </summary>
        static App()
        {
            GlobalVariant.Root = AppDomain.CurrentDomain.BaseDirectory;

            GlobalVariant.ImagePath = System.IO.Path.Combine(GlobalVariant.Root, "Image");

            GlobalVariant.SetValue<IApp>(Constant.GlobalObjDefine.App, _instance);
            GlobalVariant.SetValue(Constant.GlobalObjDefine.MainProcessId, System.Diagnostics.Process.GetCurrentProcess().Id);
            // The plug-ins' windows read the configured skin from here.
            GlobalVariant.SetValue("skin", ConfigAppSettingsHelper.GetInstance().GetStringValue("skin", "default"));
        }

        /// <summary>
        /// 当前程序的唯一实例.
        /// </summary>
        public static App Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Filled by ComposeParts in Init; with AllowDefault it stays null when no plug-in exports
        /// "ClassList".
        /// </summary>
        [Import("ClassList", AllowDefault = true, AllowRecomposition = true)]
        public Lazy<IMainView> MainView { get; set; }

        [Import(AllowDefault = true)]
        public IRecordInClass RecordInClass { get; set; }

        /// <summary>
        /// 在程序开始界面加载之前发生.
        /// </summary>
        public event Action BeforeInit;

        /// <summary>
        /// A handler that throws stops the remaining handlers, and its exception is discarded so
        /// startup continues.
        /// </summary>
        protected virtual void OnBeforeInit()
        {
            try
            {
                BeforeInit?.Invoke();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 在程序关闭之前发生.
        /// </summary>
        public event Action BeforeExit;

        protected virtual void OnBeforeExit()
        {
            try
            {
                BeforeExit?.Invoke();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 运行
        /// </summary>
        public void Start()
        {
            Logger.Log.Info("启动框架");
            // Requires Init to have composed a main view; reading Value creates it on first
            // access.
            MainView.Value.ShowView();

            // Runs a message loop with no main form, so it returns only after Application.Exit,
            // which Exit calls.
            Application.Run();
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Exit()
        {
            // Closes the current teaching record with the exit time as a Unix timestamp before
            // anything is torn down.
            TeachRecord record = new TeachRecord()
            {
                EndTime = DateTime.Now.ToUnixStamp(),
                TeachID = GlobalVariant.TeachRecordID
            };

            TeachRecordService.Instance.EndRecord(record);

            // BeforeExit handlers run while CEF and the answer device are still up.
            OnBeforeExit();

            //保存行为数据
            SaveUserBehavior();

            //退出浏览器内核
            ShutdownCef();
            //退出应答器
            CloseAnswerDevice();

            //退出框架
            Application.Exit();

            //启动资源清理任务.
            StartReleaseApplication();
        }

       
        /// <summary>
        /// Inner double quotes become single quotes and the whole JSON is wrapped in double quotes,
        /// so it reaches the tool as one argument, e.g. "{'Host':'','Uid':'0','ProcessIds':[...]}".
        /// </summary>
        private void StartReleaseApplication()
        {

            // Uid is the signed-in teacher's ("0" before sign-in), whose interconnected classroom
            // the tool closes; host falls back to an empty string when not configured.
            ParameterObject parameterObject = new ParameterObject()
            {
                Host = ConfigAppSettingsHelper.GetInstance().GetStringValue("host", ""),
                Uid = GlobalVariant.GetUser()?.id ?? "0",
                ProcessIds = GlobalVariant.GetRunningProcessIds()
            };

            try
            {
                //获取启动资源清理的参数
                string parameter =
                    "\"" + Newtonsoft.Json.JsonConvert.SerializeObject(parameterObject).Replace("\"", "'") + "\"";

                //获得清理程序的路径
                string processPath =
                    Path.Combine(GlobalVariant.Root, "Tools", "Terminator", "TeldaRia.Tool.Terminator.exe");

                ProcessStartInfo processStartInfo = new ProcessStartInfo(processPath, parameter)
                {
                    WorkingDirectory = Path.GetDirectoryName(processPath)
                };

                Process.Start(processStartInfo);
            }
            catch (Exception ex)
            {
                // A failed launch is only logged; Exit still completes.
                Logger.Log.Error("调用资源清理程序异常.", ex);
            }
        }




        /// <summary>
        /// 登出.
        /// </summary>
        public void LoginOut()
        {

        }

        /// <summary>
        /// 从构造函数改到此处由app首先进行初始化.
        /// </summary>
        public void Init()
        {
            // BeforeInit fires before plug-ins are composed, so its handlers cannot use MainView
            // or RecordInClass yet.
            OnBeforeInit();

            //加载插件
            PartLoader.AddDirectoryCatalog("Plugins\\Platform");
            // Fills this instance's imports from the catalog added above.
            PartLoader.ComposeParts(this);

            //load permission module
            PermissionLoadHelper.Instance.LoadPermissionModuleAsync();

            Logger.Log.Info("框架初始化完成");
            //框架组件已经初始化完成
            UserBehaviroInit();

            CheckEvrInfo();

            StartCef();
        }

        /// <summary>
        /// Returns true when the patch is present; otherwise shows a modal warning, opens the
        /// matching 64- or 32-bit installer under the configured base path in Internet Explorer,
        /// and returns false.
        /// </summary>
        private bool CheckKb2468871()
        {
            if (PermissionLoadHelper.Instance.IsKb2468871Installed())
                return true;

            MsgBox.MessageBoxDlg msg = new MsgBox.MessageBoxDlg();

            msg.InitialData("您需要下载并安装补丁,\r\n否则无法正常显示菜单.\r\n点击【确定】下载补丁.", title: "警告",
                btn: MessageBoxButtons.OK, icon: MsgBox.MessageBoxDlgIcon.Warning, btnCloseVisible: false);

            msg.StartPosition = FormStartPosition.CenterScreen;
            msg.ShowInTaskbar = false;

            msg.ShowDialog();


            //下载
            var file =
                System.IO.Path.Combine(ConfigAppSettingsHelper.GetInstance().GetStringValue(Constant.GlobalObjDefine.Kb2468871, ""),
                    Environment.Is64BitOperatingSystem ? "NDP40-KB2468871-v2-x64.exe" : "NDP40-KB2468871-v2-x86.exe");

            Process.Start("iexplore.exe", file);

            return false;
        }

        /// <summary>
        /// 用户行为初始化.
        /// </summary>
        void UserBehaviroInit()
        {
            // Does nothing when no plug-in exported IRecordInClass.
            RecordInClass?.AutoUploadRecord();
        }

        /// <summary>
        /// 上传用户行为数据
        /// </summary>
        void UploadUserBehavior()
        {

        }

        /// <summary>
        /// 保存用户数据.
        /// </summary>
        void SaveUserBehavior()
        {

        }

        /// <summary>
        /// 检查客户端状态
        /// </summary>
        void CheckAppStatus()
        {

        }

        /// <summary>
        /// 开始监视网络状态.
        /// </summary>
        void StartMoniterNetwork()
        {

        }

        /// <summary>
        /// 停止监视网络状态.
        /// </summary>
        void StopMoniterNetwrok()
        {

        }

        /// <summary>
        /// 检查用户终端信息.
        /// </summary>
        void CheckEvrInfo()
        {

        }

        /// <summary>
        /// 启动浏览器内核.
        /// </summary>
        void StartCef()
        {
            // The kernel is initialized, started and then the browser initialized, in that order;
            // the wrapper is published under GlobalVariant for other components to fetch.
            IAppBrowseManager browser = new AppBrowseManager();
            browser.BrowserManager = new BrowserManager(BrowserType.webkit);
            browser.BrowserManager.KernelInit(new string[0]);
            browser.BrowserManager.KernelStart("16");
            browser.BrowserManager.BrowserInit();

            GlobalVariant.SetValue(Constant.GlobalObjDefine.Browser, browser);
        }

        /// <summary>
        /// 关闭cef
        /// </summary>
        void ShutdownCef()
        {
            CefRuntime.Shutdown();
        }

        void InitAnswerDevice()
        {
            AnswerDeviceService answerDevice = new AnswerDeviceService();

            answerDevice.AnswerDevice = AppService.Instance.AnswerDevice;
            answerDevice.AnswerDevice.Init();
        }

        /// <summary>
        /// Uses the device held by AppService.Instance, the same one InitAnswerDevice initializes.
        /// </summary>
        void CloseAnswerDevice()
        {
            AnswerDeviceService answerDevice = new AnswerDeviceService();

            answerDevice.AnswerDevice = AppService.Instance.AnswerDevice;
            answerDevice.AnswerDevice.CloseDevice();
        }
    }
}
