/*
 * Short-lived window that docks near the bottom of the work area when loaded. After 2000 ms, it
 * closes the random-call main window and hides itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using TeldaRia.App.RandomCall.ViewModel;

namespace TeldaRia.App.RandomCall.Views
{
    /// <summary>
    /// GreatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GreatWindow : Window
    {
        Timer _timer;
        public GreatWindow()
        {
            InitializeComponent();
            this.Loaded += GreatWindow_Loaded;
        }

        void GreatWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Top = SystemParameters.WorkArea.Height - this.ActualHeight - 20;
            this.Left = (SystemParameters.WorkArea.Width - this.ActualWidth) / 2;
            if (_timer == null)
            {
                // Fires once (period 0) on a pool thread, so the UI work goes through the
                // Dispatcher. The null check stops a repeated Loaded from starting a second timer.
                _timer = new Timer((callback) =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        MainWindowViewModel.MainWindowClose();
                        this.Hide();
                    }));

                }, null, 2000, default(int));
            }
        }
    }
}
