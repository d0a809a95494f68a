/*
 * Page shown while students are being picked. It listens for CurrentStudentChanged, which the
 * picking loop raises from a pool thread, and switches to MiniPage on the UI thread. Closing
 * unsubscribes before disposing the view model and closing the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TeldaRia.App.RandomCall.Commands;
using TeldaRia.App.RandomCall.ViewModel;
using TeldaRia.Core.Common;

namespace TeldaRia.App.RandomCall.Pages
{
    /// <summary>
    /// RandomResult.xaml 的交互逻辑
    /// </summary>
    public partial class RandomResult : Page
    {
        public RandomResult()
        {
            InitializeComponent();
            this.DataContext = RandomCallViewModel.Instance;
            RandomCallViewModel.Instance.CurrentStudentChanged += Instance_CurrentStudentChanged;
        }

        void Instance_CurrentStudentChanged(Model.Student obj)
        {
            // The event arrives on a worker thread, so navigation is queued on this page's
            // Dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var miniPage = new MiniPage();
                this.NavigationService?.Navigate(miniPage);
            }));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Unsubscribing must come first. Dispose sets the cancel flag, and the ending loop
            // then raises CurrentStudentChanged, which would otherwise navigate this closing page
            // to MiniPage.
            RandomCallViewModel.Instance.CurrentStudentChanged -= Instance_CurrentStudentChanged;
            RandomCallViewModel.DisposeVM();
            MainWindowViewModel.MainWindowClose();            
        }
    }
}
