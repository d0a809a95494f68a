/*
 * Hosts the settings window. On load it optionally binds its lifetime to a main process, then
 * builds a navigation menu from configuration and shows the first visible page in a frame. Menu
 * buttons share one selection style, and their clicks switch the frame's page. Closing is always
 * queued on the dispatcher, whether it comes from the close button or from the main process
 * exiting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using log4net;
using SystemSettings.ViewModel;
using ProcessBind;
using SystemSettings.Models;
using SystemSettings.Controls;
using SystemSettings.Pages;
using SystemSettings.Framework;
using SystemSettings.Common;
using static SystemSettings.Common.Log;
using System.Security.Policy;
using System.Windows.Threading;

namespace SystemSettings
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 私有属性
        /// <summary>
        /// Every property read on this view model rereads the config file, so values reflect the
        /// file at the moment of access.
        /// </summary>
        private MainWindowVM mainWindowVM;
        #endregion

        #region 构造方法
        public MainWindow()
        {
            InitializeComponent();
            mainWindowVM = new MainWindowVM();
        }
        #endregion

        #region 事件处理程序
        /// <summary>
        /// 窗体载入事件处理。
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterMainProcessExitedEvent();
            IntiWindow();
        }
        #endregion

        #region 私有方法
        private void IntiWindow()
        {
            // The UI work is queued with BeginInvoke, so it runs after Loaded returns rather than
            // inside it.
            Action action = () =>
            {
                this.frame.NavigationUIVisibility = NavigationUIVisibility.Hidden;
                this.lbTitle.Content = this.Title = this.mainWindowVM.WindowTitle;

                // When navigation is hidden, the menu collapses and the frame gets a fixed width,
                // margin and centred alignment in its place.
                if (mainWindowVM.IsNavigateVisible)
                {
                    if (this.mainWindowVM.IsShowAbout)
                    {
                        this.SetNavigateMenu("关于", btnAbout_Click, mainWindowVM.PageAboutPath);
                    }
                    if (this.mainWindowVM.IsShowSystemSettings)
                    {
                        this.SetNavigateMenu("系统设置", btnSettings_Click, mainWindowVM.PageSystemSettingsPath);
                    }

                    // Buttons are added in the order About, then System Settings. The first one
                    // reporting IsVisible is marked selected and its page is shown, and break
                    // stops after that one. For example, with isShowAbout set to false only the
                    // System Settings button exists, so it is the one chosen.
                    foreach (NavigateButton navBtn in this.NavigateMenu.Children)
                    {
                        if (navBtn.IsVisible)
                        {
                            navBtn.btn.Foreground = (Brush)Application.Current.Resources["mainColor"];
                            navBtn.imgSelected.Visibility = Visibility.Visible;

                            // The page path is read back from the button's PagePath label, where
                            // SetNavigateMenu stored it.
                            this.frame.Navigate(new Uri(navBtn.PagePath.Content.ToString(), UriKind.Relative));
                            break;
                        }
                    }
                }
                else
                {
                    this.NavigateMenu.Visibility = Visibility.Collapsed;
                    this.frame.Width = 654;
                    this.frame.Margin = new Thickness(5, 102, 0, 0);
                    this.frame.HorizontalAlignment = HorizontalAlignment.Center;
                }
            };
            this.Dispatcher.BeginInvoke(action, null);
        }

        private void RegisterMainProcessExitedEvent()
        {
            // Zero or a negative id means no main process was given, so no exit binding is made.
            if (AppModel.MainProcessId < 1)
                return;

            // Failures in either step are only logged, and the window then simply stays open
            // independent of the main process.
            try
            {
                MainProcessBinder.MainProcessExited += MainProcessBinder_MainProcessExited;
                MainProcessBinder.RegisterMainProcessExitEvent(AppModel.MainProcessId);
            }
            catch (Exception ex)
            {
                Logger.Error("注册主程序退出事件异常。", ex);
            }
        }

        /// <summary>
        /// The process id argument is ignored; any reported exit closes the window.
        /// </summary>
        private void MainProcessBinder_MainProcessExited(int obj)
        {
            this.ColseWindow();
        }

        private void ColseWindow()
        {
            // BeginInvoke queues Close on the window's dispatcher, so this can be called from any
            // thread.
            Action action = new Action(this.Close);
            this.Dispatcher.BeginInvoke(action, null);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.ColseWindow();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            // The sender is cast with as, so a non-Button sender passes null, matches no button,
            // and all selection markers end up hidden.
            this.UpdateNavigateButtonSelected(sender as Button);
            this.frame.Navigate(new Uri(this.mainWindowVM.PageAboutPath, UriKind.Relative));
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            UpdateNavigateButtonSelected(sender as Button);

            this.frame.Navigate(new Uri(mainWindowVM.PageSystemSettingsPath, UriKind.Relative));
        }

        /// <summary>
        /// Marks only the clicked button as selected by showing its marker image and hiding the
        /// marker on every other button. Both branches set the same foreground, so only the marker
        /// shows the selection. The update is queued on the dispatcher.
        /// </summary>
        private void UpdateNavigateButtonSelected(Button btn)
        {
            Action action = () =>
            {
                foreach (NavigateButton navBtn in this.NavigateMenu.Children)
                {
                    if (navBtn.btn != btn)
                    {
                        navBtn.btn.Foreground = (Brush)Application.Current.Resources["mainColor"];
                        navBtn.imgSelected.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        navBtn.btn.Foreground = (Brush)Application.Current.Resources["mainColor"];
                        navBtn.imgSelected.Visibility = Visibility.Visible;
                    }
                }
            };
            this.Dispatcher.BeginInvoke(action, null);
        }

        /// <summary>
        /// Creates a menu button, wires its click handler and stores the target page path in its
        /// PagePath label. It then appends the button to the menu, so menu order follows call
        /// order.
        /// </summary>
        private void SetNavigateMenu(string content, RoutedEventHandler re, string pagePath)
        {
            NavigateButton navBtn = this.CreateNavigateButton(content);
            navBtn.btn.Visibility = Visibility.Visible;
            navBtn.btn.Click += re;
            navBtn.imgSelected.Visibility = Visibility.Collapsed;

            navBtn.PagePath.Content = pagePath;

            this.NavigateMenu.Children.Add(navBtn);
        }

        /// <summary>
        /// Every menu button gets the same width of 93, font size of 16 and the application-level
        /// mainColor brush.
        /// </summary>
        private NavigateButton CreateNavigateButton(string content)
        {
            NavigateButton navBtn = new NavigateButton();
            navBtn.btn.Content = content;
            navBtn.Width = 93;
            navBtn.btn.FontSize = 16;
            navBtn.btn.Foreground = (Brush)Application.Current.Resources["mainColor"];

            return navBtn;
        }

        #endregion

    }
}
