using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AnswerFirst.Application.ViewModel;

namespace AnswerFirst.Application.Pages
{
    /// <summary>
    /// The round: counts down to its start time, then waits for the first answer and moves on to
    /// MiniPage with the winner.
    /// </summary>
    public partial class SecondPage : Page
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };

        public SecondPage()
        {
            InitializeComponent();
            DataContext = App.AnswerFirstViewModel;
            Loaded += SecondPage_Loaded;
            Unloaded += SecondPage_Unloaded;
            _timer.Tick += (s, e) => ShowState();
        }

        /// <summary>
        /// The window's Top to return to when coming back from MiniPage; 0 centres it.
        /// </summary>
        internal double TopRecord { get; set; }

        private void SecondPage_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = System.Windows.Application.Current.MainWindow;
            window.Left = (SystemParameters.WorkArea.Width - window.ActualWidth) * 0.5;
            window.Top = TopRecord > 0 ? TopRecord : (SystemParameters.WorkArea.Height - window.ActualHeight) * 0.5;
            App.AnswerFirstViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // Started from the menu, the program opens its first round here; started for the remote
            // control, it waits for the remote Start.
            if (!MainWindowViewModel.IsAnswerFirstStarting && string.IsNullOrEmpty(AnswerFirstViewModel.RemoteParameter))
            {
                App.AnswerFirstStartViewModel.StartCommand.Execute(null);
            }
            ShowState();
            _timer.Start();
        }

        private void SecondPage_Unloaded(object sender, RoutedEventArgs e)
        {
            _timer.Stop();
            App.AnswerFirstViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        private void ShowState()
        {
            var left = AnswerFirstStartViewModel.DelayTime - (DateTime.Now - AnswerFirstStartViewModel.AnswerStartTime).TotalMilliseconds;
            txtState.Text = !MainWindowViewModel.IsAnswerFirstStarting ? "准备抢答" : left > 0 ? Math.Ceiling(left / 1000).ToString() : "抢答中";
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Winner" && App.AnswerFirstViewModel.Winner != null)
            {
                Dispatcher.BeginInvoke(new Action(() => NavigationService?.Navigate(new MiniPage())));
            }
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            App.AnswerFirstStartViewModel.ReStartCommand.Execute(null);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel.Instance.CloseMainWindow();
        }
    }
}
