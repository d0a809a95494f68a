/*
 * Result page showing the cycling and then the chosen name from the shared view model. While it is
 * loaded it listens for the view model's CurrentStudentChanged event and, once a pick is final,
 * navigates to the mini page. On load it recentres the window horizontally and restores a top
 * position when one was handed in.
 */
using RandomCall.Application.Model;
using RandomCall.Application.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RandomCall.Application.Pages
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
            Unloaded += RandomResult_Unloaded;
            Loaded += RandomResult_Loaded;
        }

        internal double TopRecord { get; set; }

        private void RandomResult_Loaded(object sender, RoutedEventArgs e)
        {
            RandomCallViewModel.Instance.CurrentStudentChanged += Instance_CurrentStudentChanged;
            Window window = System.Windows.Application.Current.MainWindow;
            window.Left = (SystemParameters.WorkArea.Width - window.ActualWidth) * 0.5;
            // TopRecord stays 0 when the page comes from the first page, so the window keeps its
            // position; from the mini page it carries the top recorded before the slide.
            if (TopRecord > 0)
            {
                window.Top = TopRecord;
            }
        }

        private void RandomResult_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing keeps the singleton from holding this page and navigating from it
            // after it has left.
            RandomCallViewModel.Instance.CurrentStudentChanged -= Instance_CurrentStudentChanged;
        }

        private void Instance_CurrentStudentChanged(Student obj)
        {
            // The event is raised on the spin's worker thread, so navigation is marshalled to this
            // page's dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    MiniPage page = new MiniPage();
                    NavigationService?.Navigate(page);
                }));
           
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }
    }
}
