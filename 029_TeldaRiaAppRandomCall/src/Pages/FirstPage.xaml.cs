/*
 * Opening page of the random-call window. It binds to the shared RandomCallViewModel and centers
 * the main window once loaded. Its button opens a new RandomResult page, and its close button
 * closes the window through MainWindowViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TeldaRia.App.RandomCall.ViewModel;


namespace TeldaRia.App.RandomCall.Pages
{
    /// <summary>
    /// FirstPage.xaml 的交互逻辑
    /// </summary>
    public partial class FirstPage : Page
    {
        public FirstPage()
        {
            InitializeComponent();
            this.Loaded += FirstPage_Loaded;
            this.DataContext = RandomCallViewModel.Instance;
        }

        void FirstPage_Loaded(object sender, RoutedEventArgs e)
        {
            var mainWindow = MainWindowViewModel.MainWindow;
            // Centers on the page's own size, not the window's; e.g. a work-area height of 1040
            // and a page height of 400 give Top 320.
            mainWindow.Top = (System.Windows.SystemParameters.WorkArea.Height - this.ActualHeight) / 2;
            mainWindow.Left = (System.Windows.SystemParameters.WorkArea.Width - this.ActualWidth) / 2;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RandomResult randomResult = new RandomResult();
            // NavigationService is null when the page has no navigation host, and then nothing
            // happens.
            this.NavigationService?.Navigate(randomResult);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel.MainWindowClose();
        }
    }
}
