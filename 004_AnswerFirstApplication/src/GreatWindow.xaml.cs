/*
 * Shows a centered window that hides itself two seconds after each time it becomes visible and
 * then clears AnswerFirstViewModel.IsEvaluated, so MainWindow can show the same instance again.
 */
using System;
using System.Windows;
using System.Threading;

namespace AnswerFirst.Application
{
    /// <summary>
    /// GreatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GreatWindow : Window
    {
        private Timer _timer;

        public GreatWindow()
        {
            InitializeComponent();
            Loaded += GreatWindow_Loaded;
            IsVisibleChanged+= GreatWindow_IsVisibleChanged;
        }

        private void GreatWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_timer!=null&&(bool) e.NewValue)
            {
                // Re-arms the one-shot timer for each later showing; the first showing is covered
                // by the timer created in Loaded, because _timer is still null at that point.
                _timer.Change(2000,0);
            }
        }

        private void GreatWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Top = (SystemParameters.WorkArea.Height - this.ActualHeight) / 2;
            Left = (SystemParameters.WorkArea.Width - this.ActualWidth) / 2;


            if (_timer == null)
            {
                // A period of 0 makes the callback fire only once; it runs on a thread-pool
                // thread, hence the dispatcher call.
                _timer = new Timer(callback =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Visibility = Visibility.Hidden;
                        App.AnswerFirstViewModel.IsEvaluated = false;
                    }));
                }, null, 2000, 0);
            }
        }
    }
}
