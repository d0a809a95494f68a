/*
 * Builds the grouping view model from the start-up arguments and loads the students. It also shuts
 * the app down when the main process exits; pages reach the model through
 * App.Instance.ViewModelInstance.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Grouping.Application.ViewModel;
using IGrouping.Interface;

namespace Grouping.Application
{
    public partial class App : System.Windows.Application
    {
        public static App Instance => (App)Current;

        /// <summary>
        /// The skin folder of the images (../image/&lt;skin&gt;/...).
        /// </summary>
        public static string skin = ConfigurationManager.AppSettings["skin"] ?? "default";

        public IGroupingViewModel ViewModelInstance { get; private set; }

        /// <summary>
        /// Shown while a grouping is uploaded.
        /// </summary>
        public Lazy<Window> Loading { get; } = new Lazy<Window>(() => new Window
        {
            Content = new TextBlock { Text = "正在保存...", FontSize = 20, Margin = new Thickness(40, 20, 40, 20) },
            SizeToContent = SizeToContent.WidthAndHeight,
            WindowStyle = WindowStyle.None,
            ResizeMode = ResizeMode.NoResize,
            Topmost = true,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterScreen
        });

        protected override void OnStartup(StartupEventArgs e)
        {
            // Set before base.OnStartup, so the pages created at startup find the model already
            // loaded.
            ViewModelInstance = new GroupingViewModel(e.Args);
            ViewModelInstance.LoadStudents();
            FollowMainProcess();
            base.OnStartup(e);
        }

        private void FollowMainProcess()
        {
            try
            {
                // An id below 1 means no main process was given, so the app runs on its own.
                if (ViewModelInstance.MainProcessId < 1) return;
                // Throws ArgumentException when no process has that id; it is caught below, and
                // the app keeps running.
                var process = Process.GetProcessById(ViewModelInstance.MainProcessId);
                process.EnableRaisingEvents = true;
                // Exited is raised off the UI thread, so Shutdown is queued on the dispatcher.
                process.Exited += (s, e) => Dispatcher.BeginInvoke(new Action(Shutdown));
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
