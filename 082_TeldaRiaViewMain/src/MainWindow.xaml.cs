/*
 * Builds and runs a floating teaching toolbar window. On load it reads menu permissions, turns
 * root menus into buttons, and registers sub-menus as lazily built popup buttons, and button
 * toggles go to a ButtonViewModelInvoker. A shared button state manager holds each button's
 * Enabled and Selected state. Remote-control command invokers and two server-sent-event listeners
 * push changes into it, and Value_StateChanged applies them on the UI thread. The constructor
 * starts a helper executable and the local broadcast listener. Loaded positions the window, builds
 * menus, starts a once-a-second top-most timer, the classroom listener, remote command listening
 * and behaviour upload, and publishes the window handle and several invokers through
 * GlobalVariant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.WpfControl;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.Model.Permission;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Interface;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Diagnostics;
using IProcessHold;
using IProcessHold.Model;
using StateManager.Interface;
using StateManager.Interface.Model;
using TeldaRia.Core.Common.Constant;
using System.Threading;
using System.Net.Cache;
using System.Web;
using System.Windows.Interop;
using System.Timers;
using IRemoteControl;
using TeldaRia.Core.Interface.Model.UserBehavior;
using TeldaRia.Core.Rest;
using TeldaRia.View.Main.RemoteControl;
using TeldaRia.View.Main.ViewModels;
using RemoteControl.CommandHandler;

namespace TeldaRia.View.Main
{
    [Export("MainView", typeof(IMainView))]
    public partial class MainWindow : Window, IMainView, IVisiable
    {
        /// <summary>
        /// Skin name read once per window; "default" in any case loads icons straight from the
        /// Image folder, any other value from Image\&lt;skin&gt;\Menus.
        /// </summary>
        string skin = ConfigAppSettingsHelper.GetInstance().GetStringValue("skin", "Default");
        Brush _menuBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e1f0ff"));
        Brush _menuBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#161c2c"));
        Brush _mainBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbc5d0"));
        Brush _mainMenuBackground = new SolidColorBrush(Colors.Transparent);

        Thickness _menuBorderThickness = new Thickness(0, 1, 0, 0);
        Thickness _mainMenuBorderThickness = new Thickness(0.5);
        /// <summary>
        /// Starts at 60 and is overwritten with the Width of each menu button created, so sub-menu
        /// panel widths follow the last button built.
        /// </summary>
        int _menuWidth = 60;
        private ButtonViewModelInvoker _buttonInvoker;

        #region 导入进程管理服务

        /// <summary>
        /// Filled by MEF composition; StartAdministratorRoutingService calls it during Loaded, so
        /// composition must have happened by then.
        /// </summary>
        [Import(typeof(IProcessHold.IHoldProcessService))]
        private IProcessHold.IHoldProcessService _holdProcessService;

        #endregion

        #region 成员变量

        /// <summary>
        /// Static lock that makes ReceiveSelectTeamCallback handle one classroom message at a time.
        /// </summary>
        private static readonly object SyncRoot = new object();
        // 菜单所有权限
        private IEnumerable<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> _allMenuViewModelPermission;

        /// <summary>
        /// Sub-menu buttons keyed by menu name; each Lazy builds its button on first Value access,
        /// either when a popup is filled or when a state change targets that key.
        /// </summary>
        private Dictionary<string, Lazy<MobileTeachingButton>> _KeyMenuButtonDic = new Dictionary<string, Lazy<MobileTeachingButton>>();

        /// <summary>
        /// Held in a field so the periodic top-most timer stays referenced for the window's life.
        /// </summary>
        private System.Threading.Timer _timer_TopMost;

        /// <summary>
        /// Window position captured at mouse-down on the pack-up area, compared after DragMove to
        /// tell a click from a drag.
        /// </summary>
        private Point point = new Point();

        /// <summary>
        /// The packed-up window is created only when first needed; its IsVisibleChanged handler is
        /// attached at that moment.
        /// </summary>
        private Lazy<PackupWindow> _packupWindow = new Lazy<PackupWindow>();

        #endregion

        #region 构造

        /// <summary>
        /// InitializeComponent must run before SetStyle, which replaces any merged dictionaries;
        /// the broadcast listener is started here, before the window is shown and before Loaded.
        /// </summary>
        public MainWindow()
        {
            Logger.Log.Debug("开始初始化菜单构造函数.");
            InitializeComponent();
            SetStyle();
            RegisterEvents();
            AccessSseUrlOnceAsync();//访问Sse链接,预热下载小程序.
            StartScreenBroadcastSse();
        }

        #endregion

        #region
        /// <summary>
        /// 设置样式
        /// </summary>
        private void SetStyle()
        {
            // Clearing first leaves only the shared skin dictionary merged; the mainMenuButton and
            // menuButton styles looked up in CreateMenuButton must be found here or in the
            // window's own resources.
            ResourceDictionary rd = StylesHelper.Instance.WinResources;
            this.Resources.MergedDictionaries.Clear();
            this.Resources.MergedDictionaries.Add(rd);
        }

        #endregion

        #region

        /// <summary>
        /// 访问sse接口一次触发小程序的下载
        /// </summary>
        void AccessSseUrlOnceAsync()
        {
            // The try only covers scheduling; failures inside the task, such as a failed
            // Process.Start, surface through the continuation instead.
            try
            {
                Task.Factory.StartNew(() =>
                {
                    //亲求插件的exe文件目录
                    string toolsFile = Path.Combine(GlobalVariant.Root, "Tools", "AccessSse", "AccessSse.exe");
                    // A missing tool is logged and skipped; the window carries on without it.
                    if (!File.Exists(toolsFile))
                    {
                        Logger.Log.Error("文件" + toolsFile + "不存在.");
                        return;
                    }
                    //执行外部程序
                    Process accessSseProcess = new Process();
                    ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(toolsFile);
                    psi.WorkingDirectory = Path.GetDirectoryName(toolsFile);
                    // UseShellExecute is off so the executable is started directly with its own
                    // folder as working directory; the process is not awaited or tracked
                    // afterwards.
                    psi.UseShellExecute = false;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    accessSseProcess.StartInfo = psi;
                    accessSseProcess.Start();
                })
                .ContinueWith(t =>
                {
                    // Logs the innermost exception of a faulted task; a successful start needs no
                    // follow-up.
                    if (t.IsFaulted)
                    {
                        Logger.Log.Error("MainWindow.xaml.cs.AccessSseUrlOnceAsync方法异常.", t.Exception?.GetBaseException());
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 注册事件

        private void RegisterEvents()
        {
            // Every move re-applies PackupWindow's position constraint to this window.
            LocationChanged += MainWindow_LocationChanged; ;
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_MouseLeftButtonDown);
            this.Loaded += MainWindow_Loaded;
            this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
            // BeforeExit gets two handlers: one disposes the SSE listeners, the other saves
            // collected user behaviour locally.
            GlobalVariant.GetValue<IApp>(GlobalObjDefine.App).BeforeExit += MainWindow_BeforeExit;
            GlobalVariant.GetValue<IApp>(GlobalObjDefine.App).BeforeExit += () =>
            {
                UserBasicBehavior.Instance.BasicBehavior?.Save2Local();
            };
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            PackupWindow.DisplayPositionConstraint(this);
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, so the toolbar window is never closed this way.
            e.Cancel = true;
        }

        private void MainWindow_BeforeExit()
        {
            // Null-conditional because StartSse builds _connectListener on a background task that
            // may not have run yet when the app exits.
            _connectListener?.DisposeSse();
            _sseListener?.DisposeSse();
        }

        #endregion

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadPartsAndMenus only queues menu building on the dispatcher, so the calls after it
            // run before any menu button exists; the queued work runs once this handler returns.
            SetPosition();
            LoadPartsAndMenus();
            SetTopMost();
            StartSse();
            Logger.Log.Debug("菜单加载完成.");
            EnableRemoteCommandListen();
            Logger.Log.Debug("远程命令监听已启动.");

            //将当前窗体的句柄存储在全局变量,供远程控制软件使用.
            GlobalVariant.SetValue("MainMenuToolHandle", new WindowInteropHelper(this).Handle);
            // The handle stored just above is read back by both SetVisiable overloads; this entry
            // exposes the window through IVisiable.
            GlobalVariant.SetValue("MainMenuToolVisiable", this as IVisiable);

            //启动采集基础行为
            UserBasicBehavior.Instance.LoadComputerInfoAsync();
            UserBasicBehavior.Instance.UploadBehavior2ServerAsync();
            StartAdministratorRoutingService();
            // GetDevice makes its web request synchronously on the UI thread, so Loaded does not
            // finish until it returns or fails.
            GetDevice();
        }

        private void StartAdministratorRoutingService()
        {
            // The helper path is under Tools\Service, and the argument is a single-quoted
            // JSON-like object carrying this process id, e.g. {'MainProcessId':1234}.
            var routing = new ProcessRestartEventArgs(
                        Path.Combine(GlobalVariant.Root, @"Tools\Service\AsAdministratorRoutingService\AsAdministratorRoutingService.exe"),
                        "{'MainProcessId':" + Process.GetCurrentProcess().Id + "}");
            // Hands the request to the imported process-hold service, which must have been
            // composed by now.
            _holdProcessService.HoldProcess(routing);
        }

        private string _eventId;

        /// <summary>
        /// 打开监听
        /// </summary>
        private void EnableRemoteCommandListen()
        {
            // Each invoker's StateChanged below becomes a ButtonStateManager change whose Selected
            // is true only for the Executed state, so the matching toolbar button tracks commands
            // issued remotely.
            var loader = new RemoteControlLoader();
            loader.Listen();
            // The double cast through object compiles for any interface; at runtime the
            // StudentUpdate invoker must implement IStudentUpdate, and the result is published for
            // other components.
            GlobalVariant.SetValue("IStudentUpdate", (IStudentUpdate)(object)loader.GetCommandInvoker("StudentUpdate"));
            loader.GetCommandInvoker("LockScreen").StateChanged += (state, parameter) =>
            {
                ButtonStateManager.Instance.StateManager.Value.ChangeState(
                new MenuInfo
                {
                    Key = "LockScreen",
                    SyncInfo = new SyncInfo
                    {
                        Selected = state == BaseCommandInvoker.InvokeState.Executed
                    }
                });
            };
            loader.GetCommandInvoker("AnswerFirst").StateChanged += (state, parameter) =>
            {
                // The parameter is stored before the state change, so it is already in place when
                // that change is raised.
                GlobalVariant.SetValue("AnswerFirstParameter", parameter);
                ButtonStateManager.Instance.StateManager.Value.ChangeState(
                new MenuInfo
                {
                    Key = "AnswerFirst",
                    SyncInfo = new SyncInfo
                    {
                        Selected = state == BaseCommandInvoker.InvokeState.Executed
                    }
                });
            };
            loader.GetCommandInvoker("RandomCall").StateChanged += (state, parameter) =>
            {
                // Stores the fixed value "RemoteControl", not the command parameter.
                GlobalVariant.SetValue("RandomCallParameter", "RemoteControl");
                ButtonStateManager.Instance.StateManager.Value.ChangeState(
                new MenuInfo
                {
                    Key = "RandomCall",
                    SyncInfo = new SyncInfo
                    {
                        Selected = state == BaseCommandInvoker.InvokeState.Executed
                    }
                });
            };
            //记分板监听
            var scoreCommandInvoker = loader.GetCommandInvoker("ScoreBoard");
            scoreCommandInvoker.StateChanged += (state, parameter) =>
                {
                    // The command is named ScoreBoard but the menu key it drives is ScoringBoard.
                    ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
                    {
                        Key = "ScoringBoard",
                        SyncInfo = new SyncInfo
                        {
                            Selected = state == BaseCommandInvoker.InvokeState.Executed
                        }
                    });
                };
            // Published after its handler is attached, through the same cast through object as
            // IStudentUpdate.
            GlobalVariant.SetValue("IScoreBoardClient", ((IScoreBoardClient)(object)scoreCommandInvoker));
            loader.GetCommandInvoker("Countdown").StateChanged += (state, parameter) =>
            {
                // The parameter is kept as CountdownLifeSpan before the Countdown button state
                // changes.
                GlobalVariant.SetValue("CountdownLifeSpan", parameter);
                ButtonStateManager.Instance.StateManager.Value.ChangeState(
                new MenuInfo
                {
                    Key = "Countdown",
                    SyncInfo = new SyncInfo
                    {
                        Selected = state == BaseCommandInvoker.InvokeState.Executed
                    }
                });
            };
            loader.GetCommandInvoker("RecordScreen").StateChanged += (state, parameter) =>
            {
                // RecordScreen drives the ScreenRecord key and stores its parameter first.
                GlobalVariant.SetValue("ScreenRecordRemoteControl", parameter);
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
                {
                    Key = "ScreenRecord",
                    SyncInfo = new SyncInfo
                    {
                        Selected = state == BaseCommandInvoker.InvokeState.Executed
                    }
                });
            };
            //鹰眼软件（退出课堂）
            loader.GetCommandInvoker("ScreenRecovder").StateChanged += (s, p) =>
            {
                // ScreenRecovder's button is collapsed in CreateMenuButton yet still registered,
                // so this state change is tracked even though the button is not shown.
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
                {
                    Key = "ScreenRecovder",
                    SyncInfo = new SyncInfo
                    {
                        Selected = s == BaseCommandInvoker.InvokeState.Executed
                    }
                });
            };
        }

        /// <summary>
        /// 获取存储设备
        /// </summary>
        private void GetDevice()
        {
            // Starts from an empty NetDevice so GlobalVariant.NetDevice is set even when the
            // request fails.
            NetDevice netDevice = new NetDevice();
            try
            {
                WebClient webClient = new WebClient();
                // A POST request named by the two string keys; the response entity replaces the
                // empty default.
                WebRequest webRequest = WebRequest.Create("ali_deviceinfo", "appRequest", RestSharp.Method.POST);
                netDevice = webClient.Execute<NetDevice>(webRequest).Entity;
                Logger.Log.Debug("获取存储设备");
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                Logger.Log.Error("获取存储设备失败" + ex.Message);
            }
            GlobalVariant.NetDevice = netDevice;

        }

        private void LoadPartsAndMenus()
        {
            try
            {

                // The delegate runs on a thread-pool thread and only queues menu building onto the
                // UI dispatcher.
                Action action = () =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GetMenusByPermission();
                        StartMobileTeachingOnLoaded();
                    }));
                };
                IAsyncResult ir = action.BeginInvoke(null, null);
                // EndInvoke waits for the queuing, not for the menus; an exception thrown while
                // building them is raised on the dispatcher, outside this try.
                action.EndInvoke(ir);
            }
            catch (Exception ex)
            {
                TeldaRia.Core.Common.Logger.Log.Error("加载菜单组件并读取权限期间异常.", ex);
            }
        }

        private void StartMobileTeachingOnLoaded()
        {
            // When this setting is true, the MobileTeaching button is selected through the state
            // manager right after the menu keys have been registered.
            if (SettingsLoaderHelper.Instance.SettingsLoader.Value.GetValue<bool>("MobileTeachingStartWithWisdomClassroom"))
            {
                ButtonStateManager.Instance.StateManager.Value.ChangeState(
                new MenuInfo
                {
                    Key = "MobileTeaching",
                    SyncInfo = new SyncInfo
                    {
                        Selected = true
                    }
                });
            }
        }

        #region

        /// <summary>
        /// 获取菜单
        /// </summary>
        void GetMenusByPermission()
        {
            //获取菜单所有权限
            _allMenuViewModelPermission = PermissionLoadHelper.Instance.PermissionCom?.GetMenus(String.Empty);
            // Only root menus become toolbar buttons here; sub-menus are reached through each
            // root's SubMenus.
            IEnumerable<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> categories = _allMenuViewModelPermission.Where(vmp => vmp.Item2.IsRootMenu);
            if (categories != null)
            {
                double totalHeight = Logo.Height + PackUp.Height;//获取最小面板加掐住和按钮的高度作为初始值
                foreach (var item in categories)
                {
                    this.SetMenus(item);
                    totalHeight += 78;
                }
            }

            //初始化工具栏的菜键同步状态管理
            List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> allMenus = new List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>>(this._allMenuViewModelPermission);
            // A list copy of all permissions, root and sub-menus alike, feeds both the invoker and
            // state registration, so every menu key is known to the state manager.
            _buttonInvoker = new ButtonViewModelInvoker(allMenus);
            InitSyncStateButtons(allMenus);
        }

        /// <summary>
        /// 初始化菜键同步状态
        /// </summary>
        /// <param name="allMenuViewModelPermission"></param>
        private void InitSyncStateButtons(List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> allMenuViewModelPermission)
        {
            //初始化按键状态同步管理
            List<MenuInfo> menuInfo = new List<MenuInfo>();
            // Each menu registers under its Name with only Enabled set, taken from its permission;
            // Selected is left null.
            allMenuViewModelPermission.ForEach(vmp =>
            {
                menuInfo.Add(new MenuInfo() { Key = vmp.Item2.Name, SyncInfo = new SyncInfo() { Enabled = vmp.Item2.Enable } });
            });
            // The handler is attached before Register, so state events raised by registration, if
            // any, are not missed.
            ButtonStateManager.Instance.StateManager.Value.StateChanged += Value_StateChanged;
            ButtonStateManager.Instance.StateManager.Value.Register(menuInfo.ToArray());
            // A group holds the buttons there are: 041 refuses keys it does not manage (AskQuestion and SendFile have no menu plug-in).
            var keys = menuInfo.Select(m => m.Key).ToArray();
            // LockScreen and ScreenBroadcast each list the other in their group, alongside
            // AskQuestion, AnswerFirst and SendFile.
            ButtonStateManager.Instance.StateManager.Value.RegisterRepelGroup("LockScreen", new[] { "AskQuestion", "AnswerFirst", "SendFile", "ScreenBroadcast" }.Intersect(keys).ToArray());
            ButtonStateManager.Instance.StateManager.Value.RegisterRepelGroup("ScreenBroadcast", new[] { "AskQuestion", "AnswerFirst", "SendFile", "LockScreen" }.Intersect(keys).ToArray());
        }

        /// <summary>
        /// 菜键状态改变事件
        /// </summary>
        /// <param name="obj"></param>
        private void Value_StateChanged(MenuInfo obj)
        {
            // State changes may arrive from any thread, so the lookup and update run on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Root buttons are searched first by Name in MenusPanel; sub-menu keys fall back
                // to the lazy dictionary.
                MobileTeachingButton mbtn = MenusPanel.Children.OfType<MobileTeachingButton>().FirstOrDefault(b => b.Name == obj.Key);
                if (mbtn != null)
                {
                    SetButtonState(mbtn, obj.SyncInfo);
                }
                else
                {
                    if (_KeyMenuButtonDic.ContainsKey(obj.Key))
                    {
                        // Reading Value builds the sub-menu button if it was never shown, so its
                        // state is already right when its popup first opens.
                        SetButtonState(_KeyMenuButtonDic[obj.Key].Value, obj.SyncInfo);
                    }
                }
            }));
        }

        /// <summary>
        /// 菜键状态更新方法
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="syncInfo"></param>
        private void SetButtonState(MobileTeachingButton menu, SyncInfo syncInfo)
        {
            // A null Enabled or Selected leaves that property as it is; a value is written only
            // when it differs from the current one.
            if (syncInfo.Enabled != null && menu.IsEnabled != (bool)syncInfo.Enabled)
            {
                menu.IsEnabled = (bool)syncInfo.Enabled;
            }
            if (syncInfo.Selected != null && menu.IsChecked != syncInfo.Selected)
            {
                // Writing IsChecked can raise the button's Checked or Unchecked event, which runs
                // Mtb_Checked or Mtb_Unchecked and so OnMenuClick for leaf buttons.
                menu.IsChecked = syncInfo.Selected;
            }
        }

        /// <summary>
        /// 创建主菜单和对应的子菜单按钮
        /// </summary>
        /// <param name="menu">注册的菜单权限项</param>
        private void SetMenus(Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission> menu)
        {
            try
            {
                // An exception here drops this root button silently while the caller's loop
                // continues with the rest.
                MobileTeachingButton mtb = CreateMenuButton(menu.Item2, true);
                MenusPanel.Children.Add(mtb);
            }
            catch (Exception)
            {
            }
        }

        private MobileTeachingButton CreateMenuButton(MenuPermission menu, bool isMainMenu = false)
        {
            // HasSubMenu is true whenever SubMenus is non-null, even if empty; Tag keeps the list
            // for FillSubMenus, and the checked text falls back to Display when CheckedDisplay is
            // empty.
            MobileTeachingButton mtb = new MobileTeachingButton()
            {
                Name = menu.Name,
                IsMainMenu = isMainMenu,
                HasSubMenu = menu.SubMenus != null,
                MenuText = menu.Display,
                MenuCheckedText = string.IsNullOrEmpty(menu.CheckedDisplay) ? menu.Display : menu.CheckedDisplay,
                IsEnabled = menu.Enable,
                Tag = menu.SubMenus
            };
            try
            {
                //菜单按钮样式
                string key = "mainMenuButton";
                if (!isMainMenu)
                {
                    key = "menuButton";
                }
                // An unknown key makes FindResource throw into the catch below, leaving the button
                // unstyled and without Checked handlers.
                mtb.Style = this.FindResource(key) as Style;

                //菜单按钮图标
                if (string.Equals(skin, "default", StringComparison.OrdinalIgnoreCase))
                {
                    // A missing image (the tree ships none) gives an empty one, as for the skins below,
                    // rather than an exception that would leave the button unwired.
                    mtb.NormalImage = GetBitmapImage(Path.GetFullPath("Image\\" + menu.Name + "_Normal.png"));
                    mtb.SelectedImage = GetBitmapImage(Path.GetFullPath("Image\\" + menu.Name + "_Selected.png"));
                }
                else
                {
                    // GetFullPath resolves against the process's current directory, e.g. skin Blue
                    // and menu LockScreen give Image\Blue\Menus\LockScreen_Normal.png under it.
                    string basePath = Path.GetFullPath("Image\\" + skin + "\\Menus\\");
                    mtb.NormalImage = GetBitmapImage(basePath + menu.Name + "_Normal.png");
                    mtb.SelectedImage = GetBitmapImage(basePath + menu.Name + "_Selected.png");
                }
                // Every created button overwrites the shared width, so the last one built decides
                // sub-menu panel widths.
                _menuWidth = (int)mtb.Width;

                // The ScreenRecovder button is still built, wired and registered, only collapsed.
                if (mtb.Name == "ScreenRecovder") //退出
                {
                    mtb.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Both toggle directions go through the shared handlers; roots with sub-menus open
                // a popup there instead of invoking.
                mtb.Checked += Mtb_Checked;
                mtb.Unchecked += Mtb_Unchecked;
                // Sub-menu buttons are not built yet: each is registered as a Lazy together with
                // the border it should get.
                if (menu.SubMenus != null)
                {
                    Thickness thickness = _menuBorderThickness;
                    var items = menu.SubMenus.ToArray();
                    Thickness a = new Thickness(0);
                    Thickness b = new Thickness(0, 0, 1, 0);
                    // Over six items are laid out three per row: a right border of 1 separates
                    // columns except after every third item and on the last, e.g. seven items give
                    // b,b,a,b,b,a,a. Six or fewer stack in one column with a top border of 1 on
                    // all but the first.
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (items.Length > 6)
                        {
                            if ((i + 1) % 3 == 0 || i == items.Length - 1)
                            {
                                thickness = a;
                            }
                            else
                            {
                                thickness = b;
                            }
                        }
                        else
                        {
                            if (i == 0)
                            {
                                thickness = a;
                            }
                            else
                            {
                                thickness = _menuBorderThickness;
                            }
                        }
                        CreateSubMenuButton(items[i], thickness);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure after construction still returns the partly set-up button.
                Logger.Log.Error("创建菜单按钮出错:" + ex.Message);
            }
            return mtb;
        }

        /// <summary>
        /// 获取菜单图标
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        BitmapImage GetBitmapImage(string fileName)
        {
            try
            {
                // Missing files and load errors both yield an empty BitmapImage, so callers always
                // get an image object.
                if (File.Exists(fileName))
                {
                    return new BitmapImage(new Uri(fileName, UriKind.Absolute), new RequestCachePolicy(RequestCacheLevel.CacheOnly));
                }
            }
            catch (Exception)
            {
            }
            return new BitmapImage();
        }

        /// <summary>
        /// 创建子菜单按钮
        /// </summary>
        /// <param name="subMenu">注册的菜单权限项</param>
        private void CreateSubMenuButton(MenuPermission subMenu, Thickness thickness)
        {
            try
            {
                // The button, and any sub-menus of its own, is built only on first Value access;
                // the border chosen in CreateMenuButton is applied then.
                Lazy<MobileTeachingButton> lmet = new Lazy<MobileTeachingButton>(() =>
                {
                    MobileTeachingButton smet = CreateMenuButton(subMenu);
                    smet.BorderThickness = thickness;
                    return smet;
                });
                // A duplicate menu name makes Add throw, which the empty catch swallows, so the
                // first registration for a name is kept.
                _KeyMenuButtonDic.Add(subMenu.Name, lmet);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 装载子菜单
        /// </summary>
        /// <param name="tag"></param>
        private void FillSubMenus(object tag)
        {
            // Tag must hold a List<MenuPermission>; any other type, or null, leaves the popup
            // untouched.
            List<MenuPermission> subMenus = tag as List<MenuPermission>;
            if (subMenus != null)
            {
                SetSubMenuPanelStyle(subMenus.Count);
                foreach (MenuPermission mp in subMenus)
                {
                    // Names absent from the dictionary, e.g. whose registration failed, are
                    // skipped.
                    if (_KeyMenuButtonDic.ContainsKey(mp.Name))
                    {
                        MobileTeachingButton mtb = _KeyMenuButtonDic[mp.Name].Value;
                        // The panel was cleared in SetSubMenuPanelStyle, so the same cached
                        // buttons can be re-added each time a popup opens.
                        SubMenuPanel.Children.Add(mtb);
                    }
                }
            }
        }

        /// <summary>
        /// 升级菜单配置，子菜单面板大小 和 背景图案
        /// </summary>
        /// <param name="menuCount">子菜单的数量</param>
        private void SetSubMenuPanelStyle(int menuCount)
        {
            // Fewer than six items use one column, otherwise three; with _menuWidth 60 and a
            // bottom border thickness of 0 the widths come to 60 and 180.
            if (menuCount < 6)
            {
                SubMenuPanel.Width = _menuWidth + 2 * _menuBorderThickness.Bottom;
            }
            else
            {
                SubMenuPanel.Width = _menuWidth * 3 + 2 * 3 * _menuBorderThickness.Bottom;
            }
            SubMenuPanel.Children.Clear();
            // The popup panel copies the background of the mask element.
            SubMenuPanel.Background = mask.Background;
        }

        #endregion

        private void Mtb_Unchecked(object sender, RoutedEventArgs e)
        {
            MobileTeachingButton mtb = sender as MobileTeachingButton;
            // Roots with sub-menus and the Tablet button are excluded, so neither calls
            // OnMenuClick when unchecked.
            if (mtb != null && !mtb.HasSubMenu && mtb.Name != "Tablet")
            {
                // Unchecking a leaf button uses the same OnMenuClick call as checking it.
                bool result = _buttonInvoker.OnMenuClick(mtb.Name);
                Logger.Log.Debug($"按钮:{mtb.Name}的关闭事件执行结果:{result}");
            }
        }

        private void Mtb_Checked(object sender, RoutedEventArgs e)
        {
            MobileTeachingButton mbtn = sender as MobileTeachingButton;
            if (mbtn != null)
            {
                if (mbtn.HasSubMenu)
                {
                    // A root with sub-menus fills and opens the popup; the popup's Closed handler
                    // unchecks this root, which Mtb_Unchecked then ignores because it has
                    // sub-menus.
                    this.FillSubMenus(mbtn.Tag);
                    SubMenusPopup.PlacementTarget = mbtn;
                    SubMenusPopup.Closed += (object s, EventArgs e1) => { mbtn.IsChecked = false; };
                    SubMenusPopup.IsOpen = true;
                }
                else
                {
                    bool result = _buttonInvoker.OnMenuClick(mbtn.Name);
                    Logger.Log.Debug($"按钮:{mbtn.Name}的开启事件执行结果:{result}");
                }
                // Tablet acts as a push button: it runs OnMenuClick when checked and is unchecked
                // at once, an Unchecked that Mtb_Unchecked skips by name.
                if (mbtn.Name == "Tablet")
                {
                    mbtn.IsChecked = false;
                }
            }
        }

        private void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer pressed; the exception is
                // swallowed.
                DragMove();
            }
            catch (Exception)
            {
            }
        }

        void SetPosition()
        {
            //获取屏幕大小
            double height = SystemParameters.PrimaryScreenHeight;
            double width = SystemParameters.PrimaryScreenWidth;
            // Centres the window vertically on the primary screen and keeps it 6 units from the
            // right edge, e.g. a 1080-high screen and a 600-high window give Top 240.
            this.Top = (height - this.Height) / 2;
            this.Left = width - this.Width - 6;
        }

        #region IMainView 接口实现

        public string ViewName
        {
            get { return "菜单工具条"; }
        }

        public bool CloseView(params object[] paramters)
        {
            Close();
            return true;
        }

        public void HideView()
        {
            Hide();
        }

        public void Operator(params object[] parameters)
        {
        }

        public void ShowView(params object[] paramters)
        {
            Show();
        }

        #endregion

        /// <summary>
        /// 滑动菜单栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PackUp_Click(object sender, RoutedEventArgs e)
        {
            // Clicks within one second of the previous switch are ignored; ResetToolbarAllowState
            // reopens the gate.
            if (!AllowToSwitchToolbar)
            {
                return;
            }
            ResetToolbarAllowState();
            // Checked before touching Value, since reading Value creates the window and the
            // handler must be attached just once.
            if (!_packupWindow.IsValueCreated)
            {
                _packupWindow.Value.IsVisibleChanged += Value_IsVisibleChanged;
            }
            _packupWindow.Value.Left = this.Left;
            // Bottom edges line up: the packed window's Top is this window's bottom minus its own
            // height.
            _packupWindow.Value.Top = this.Top + this.Height - _packupWindow.Value.Height;
            _packupWindow.Value.MainTool = this;
            _packupWindow.Value.Show();
        }

        public static void SetTimeout(double interval, System.Action action)
        {
            // One-shot: the Elapsed handler disables the timer before running the action, which
            // executes on a thread-pool thread, not the UI thread.
            System.Timers.Timer timer = new System.Timers.Timer(interval);
            timer.Elapsed += (object sender, ElapsedEventArgs e) =>
            {
                timer.Enabled = false;
                action();
            };
            timer.Enabled = true;
        }

        internal void ResetToolbarAllowState()
        {
            // Closes the gate now and reopens it 1000 ms later from a timer thread.
            this.AllowToSwitchToolbar = false;
            SetTimeout(1000, () =>
            {
                this.AllowToSwitchToolbar = true;
            });
        }

        /// <summary>
        /// 置顶设置
        /// </summary>
        void SetTopMost()
        {
            if (_timer_TopMost == null)
            {
                // Runs on a thread-pool thread every second, starting at once, passing TopMostTool
                // the current toolbar name; the null check keeps a second call from adding another
                // timer.
                _timer_TopMost = new System.Threading.Timer(((o) =>
                {
                    TopMostTool.setTopCustomBar(_currentForegroundWindowName);
                }));
                _timer_TopMost.Change(0, 1000);
            }
        }
        /// <summary>
        /// Toggled by Value_IsVisibleChanged between the main and packed toolbar names, and read by
        /// the top-most timer.
        /// </summary>
        string _currentForegroundWindowName = "主工具条";
        /// <summary>
        /// Written from the SetTimeout timer thread and read on the UI thread in PackUp_Click.
        /// </summary>
        internal bool AllowToSwitchToolbar = true;

        private void Value_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Showing the packed window hides this one and vice versa, and the name handed to the
            // top-most timer follows.
            if (Convert.ToBoolean(e.NewValue))
            {
                this.Hide();
                _currentForegroundWindowName = "精简工具条";
            }
            else
            {
                this.Show();
                _currentForegroundWindowName = "主工具条";
            }
        }

        #region 监听SSE

        private SseListener _connectListener;

        private string CryptoUserId()
        {
            // The current user's id is DES-encrypted with a key decoded from Base64, then
            // URL-encoded for the query string.
            return HttpUtility.UrlEncode(CryptoHelper.DESEncrypt(GlobalVariant.GetUser().id, Convert.FromBase64String("PLACEHOLDER=")));
        }

        private void ReceiveSelectTeamCallback(string message)
        {
            // Messages are handled one at a time under the static lock.
            lock (SyncRoot)
            {
                try
                {
                    //这样定义可以避免反序列化器type参数的问题
                    dynamic dyObj = JsonConvert.DeserializeObject(message);
                    // Only this specific eventMsg text acts: both listeners are disposed, a
                    // warning containing dyObj.data is shown modally, and the application exits
                    // once it is dismissed.
                    if (dyObj.eventMsg?.ToString() == "互联课堂下线")
                    {
                        _connectListener.DisposeSse();
                        _sseListener.DisposeSse();
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var msgBoxDlg = new TeldaRia.Core.Control.Controls.MsgBox.MessageBoxDlg();
                            msgBoxDlg.InitialData($"当前班级已被老师【{dyObj.data?.ToString()}】在另一地点开启了互联课堂，您被迫下线。", "警告", MessageBoxButtons.OK, TeldaRia.Core.Control.Controls.MsgBox.MessageBoxDlgIcon.Warning, false);
                            msgBoxDlg.StartPosition = FormStartPosition.CenterScreen;
                            msgBoxDlg.ShowInTaskbar = false;
                            msgBoxDlg.ShowDialog();
                            GlobalVariant.GetValue<IApp>(GlobalObjDefine.App).Exit();
                        }));
                    }
                }
                catch (Exception e)
                {
                    // Unparseable JSON is logged with the raw message and otherwise ignored.
                    Logger.Log.Warn("主工具条监听互联课堂退出SSE.捕获到不能正常解析的json:【" + message + "】", e);
                }
            }
        }

        /// <summary>
        /// 启动Sse
        /// </summary>
        private void StartSse()
        {
            try
            {
                // Runs on a background task; setup failures are logged by the continuation rather
                // than the outer catch.
                Task.Factory.StartNew(() =>
                {
                    // The host comes from the SSEHost_Center setting with a default, followed by
                    // the encrypted user id.
                    string url = string.Format("{0}services/sysMsg?userId={1}", ConfigAppSettingsHelper.GetInstance().GetStringValue("SSEHost_Center", "http://msgpush.example/"), CryptoUserId());
                    _connectListener = new SseListener(url, 1000, "监听互联课堂退出.");
                    _connectListener.Register(s =>
                    {
                        Logger.Log.Info("【SSEHost_Center】地址:" + url + "监听到的消息:" + s);
                        // Every message is logged, but only ones containing "eventMsg" reach
                        // ReceiveSelectTeamCallback.
                        return s.Contains("eventMsg");
                    }, ReceiveSelectTeamCallback);
                    _connectListener.Start();
                    Logger.Log?.Debug("监听互联课堂退出功能已启动.");
                })
                 .ContinueWith(t =>
                 {
                     if (t.IsFaulted)
                     {
                         Logger.Log.Error("MainWindow.xaml.cs.StartSse方法异常.", t.Exception?.GetBaseException());
                     }
                 });
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 监听屏幕广播状态

        /// <summary>
        /// 监听屏幕广播状态
        /// </summary>
        private SseListener _sseListener;

        /// <summary>
        /// 启动SSE
        /// </summary>
        private void StartScreenBroadcastSse()
        {
            try
            {
                // Listens on a fixed local endpoint; created from the constructor, so it is
                // running before Loaded.
                string _sseUrl = $"http://localhost:7017/messages/admin";
                _sseListener = new SseListener(_sseUrl, 1, "监听屏幕广播状态.");
                // A coarse substring test: lock-screen messages pass it too, yet
                // ReceiveScreenBroadcastChanged acts only on type ScreenBroadcast.
                _sseListener.Register(s => s.Contains("type") && s.Contains("on") && (s.Contains("ScreenBroadcast") || s.Contains("LockScreen")),
                                      ReceiveScreenBroadcastChanged);
                _sseListener.Start();
                TeldaRia.Core.Common.Logger.Log?.Debug("监听屏幕广播状态.功能已启动.");
            }
            catch (Exception ex)
            {
                TeldaRia.Core.Common.Logger.Log.Error("StartScreenBroadcastSse方法异常.", ex);
            }
        }

        private void ReceiveScreenBroadcastChanged(string obj)
        {
            try
            {
                var recv = JsonConvert.DeserializeObject<ScreenBroadcastMsg>(obj);
                // on is compared as text ignoring case, so "True" and "true" both count as on; a
                // missing on throws and is logged below.
                bool recvResult = recv.on.Equals("true", StringComparison.OrdinalIgnoreCase);
                string key = recv.type;
                //更新图标.
                switch (key)
                {
                    case "ScreenBroadcast":
                        var sb = GlobalVariant.GetValue<bool?>("ScreenBroadcast");
                        // A message that finds the flag unset only initialises it to false and
                        // returns.
                        if (!sb.HasValue)
                        {
                            GlobalVariant.SetValue("ScreenBroadcast", false);
                            return;
                        }
                        // An unchanged state is ignored, e.g. stored false and a message with on
                        // "false" does nothing, while on "TRUE" stores true and selects the
                        // button.
                        if (sb.Value == recvResult)
                        {
                            return;
                        }
                        GlobalVariant.SetValue("ScreenBroadcast", recvResult);
                        // The button update is queued on the UI thread.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ButtonStateManager.Instance.StateManager.Value.ChangeState(
                            new MenuInfo
                            {
                                Key = key,
                                SyncInfo = new SyncInfo
                                {
                                    Selected = recvResult
                                }
                            });
                            Console.WriteLine(string.Format("当前屏幕广播状态:{0}", recvResult));
                        }));
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Log?.Warn("反序列化捕捉到的屏幕广播状态消息时异常.", e);
            }
        }

        #endregion

        #region 暴露可视化接口给主工具条

        public bool SetVisiable(string caller, bool visiable)
        {
            try
            {
                // Uses the stored native handle with ShowWindow rather than WPF Show or Hide;
                // returns false only when the call throws.
                User32API.ShowWindow(GlobalVariant.GetValue<IntPtr>("MainMenuToolHandle"), visiable ? User32API.SW_SHOW : User32API.SW_HIDE);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("程序:【" + caller + "】在调用主工具条的SetVisiable方法时异常.", ex);
                return false;
            }
        }

        public Task SetVisiable(string caller, bool visiable, System.Action act)
        {
            try
            {
                // Runs synchronously on the UI thread, capturing and releasing the mouse before
                // the visibility change.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.CaptureMouse();
                    this.ReleaseMouseCapture();
                }));
                // ShowWindow runs on a background task; the continuation waits a second and then
                // runs act on the UI thread when act is not null, and the returned task completes
                // after that.
                return Task.Factory.StartNew(() =>
                {
                    User32API.ShowWindow(GlobalVariant.GetValue<IntPtr>("MainMenuToolHandle"), visiable ? User32API.SW_SHOW : User32API.SW_HIDE);
                }).ContinueWith(t =>
                {
                    if (act != null)
                    {
                        Thread.Sleep(1000);
                        this.Dispatcher.Invoke(act);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Log.Error("程序:【" + caller + "】在调用主工具条的SetVisiable方法时异常.", ex);
                // Returns null, not a task, when the synchronous part throws.
                return null;
            }
        }

        #endregion

        private void PackUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Remember the start position so a drag can be told apart from a click.
                point.X = this.Left;
                point.Y = this.Top;
                DragMove();
                // DragMove returns once the button is released; any change in position counts as a
                // drag, and the toolbar is not packed up.
                if (point.X != this.Left || point.Y != this.Top)
                {
                    return;
                }
                // Same pack-up steps as PackUp_Click, without the one-second gate.
                if (!_packupWindow.IsValueCreated)
                {
                    _packupWindow.Value.IsVisibleChanged += Value_IsVisibleChanged;
                }
                _packupWindow.Value.Left = this.Left;
                _packupWindow.Value.Top = this.Top + this.Height - _packupWindow.Value.Height;
                _packupWindow.Value.MainTool = this;
                _packupWindow.Value.Show();
            }
            catch
            {
            }
        }

    }
}
