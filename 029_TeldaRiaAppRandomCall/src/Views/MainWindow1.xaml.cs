/*
 * Host window for the random-call pages. It binds to MainWindowViewModel, closes itself when that
 * model raises CloseViewEvent, can be dragged with the mouse and loads its icon after loading.
 * While closing, if the frame shows the page titled "MiniPage", it records behavior and shows
 * GreatWindow when the teacher has evaluated. It then unsubscribes and disposes the shared
 * RandomCallViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using TeldaRia.App.RandomCall.ViewModel;
using TeldaRia.Core.Common;
using System.Windows.Threading;
using TeldaRia.Core.Common.AOPAttributes;

namespace TeldaRia.App.RandomCall.Views
{
    /// <summary>
    /// MainWindow1.xaml 的交互逻辑
    /// </summary>
	public partial class MainWindow1 : Window
    { 
        public MainWindow1()
        {
            InitializeComponent();  
            this.MouseDown += MainWindow_MouseDown;
            this.Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
            this.DataContext = TeldaRia.App.RandomCall.ViewModel.MainWindowViewModel.Instance;
            // The static view model outlives this window, so Closing removes this subscription
            // again.
            TeldaRia.App.RandomCall.ViewModel.MainWindowViewModel.Instance.CloseViewEvent += MainWindowVM_CloseViewEvent;            
        }

        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            var mini = this.MainFrame.Content as Page;
            // The page is recognized only by its Title, which must be exactly "MiniPage" for
            // behavior saving and GreatWindow to happen.
            if(mini != null && mini.Title == "MiniPage")
            {
                var randomCallViewModel = mini.DataContext as RandomCallViewModel;
                randomCallViewModel?.SaveBehavior();
                if (randomCallViewModel != null && randomCallViewModel.IsEvaluated == true)
                {
                    GreatWindow great = new GreatWindow();
                    great.Show();
                }
            }
            TeldaRia.App.RandomCall.ViewModel.MainWindowViewModel.Instance.CloseViewEvent -= MainWindowVM_CloseViewEvent;
            // Instance creates a new model if the singleton was already cleared, so there is
            // always an object to dispose.
            RandomCallViewModel.Instance.Dispose();
        }
        void MainWindowVM_CloseViewEvent()
        {
            // Invoke runs Close synchronously on the UI thread, so the Closing handler finishes
            // before CloseMainWindow returns.
            this.Dispatcher.Invoke(new Action(this.Close));
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var act = new Action(InitIcon);
            // InitIcon runs on a pool thread and only queues the icon work to the Dispatcher. The
            // callback's EndInvoke brings out any exception from that queuing, logs it and
            // rethrows it on the pool thread.
            act.BeginInvoke((callback) =>
            {
                try
                {
                    act.EndInvoke(callback);
                }
                catch (Exception ex)
                {
                    Logger.Log.Warn("随机点名主窗体加载Icon图标时异常.", ex);
                    throw;
                }
            }, null);
        }

        // 动态设置Icon
        void InitIcon()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri("pack://application:,,,/images/WisdomClassroom.ico", UriKind.Absolute);
                bi.EndInit();
                // Freezing makes the image read-only and usable from any thread.
                bi.Freeze();
                this.Icon = bi;
            }));
        }

        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException unless the left button is pressed, so
                // presses with other buttons are swallowed here.
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }
    }
}
