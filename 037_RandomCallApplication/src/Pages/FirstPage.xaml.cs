/*
 * First screen of the random call. It binds to the shared view model singleton, centres the main
 * window in the work area once loaded, opens the result page on click and shuts the application
 * down on close.
 */
using RandomCall.Application.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RandomCall.Application.Pages
{
    /// <summary>
    /// FirstPage.xaml 的交互逻辑
    /// </summary>
    public partial class FirstPage : Page
    {
        public FirstPage()
        {
            InitializeComponent();
            Loaded += FirstPage_Loaded;
            DataContext = RandomCallViewModel.Instance;
        }

        private void FirstPage_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = System.Windows.Application.Current.MainWindow;
            // Centres by the page's own size, not the window's; for example, a work area 1040 high
            // and a page 600 high give a top of 220.
            window.Top = (SystemParameters.WorkArea.Height - ActualHeight) * 0.5;
            window.Left = (SystemParameters.WorkArea.Width - ActualWidth) * 0.5;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var randomResultPage=new RandomResult();
            var naviService=NavigationService.GetNavigationService(this);
            // The service is null when the page has no navigating host, and the click then does
            // nothing.
            if (naviService!=null)
            {
                naviService.Navigate(randomResultPage);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }
    }
}
