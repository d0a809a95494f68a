/*
 * Result page that docks the main window near the bottom of the work area once loaded. On close,
 * it discards the shared random-call view model before closing the window.
 */
using System.Windows;
using System.Windows.Controls;
using TeldaRia.App.RandomCall.ViewModel;

namespace TeldaRia.App.RandomCall.Pages
{
    /// <summary>
    /// MiniPage.xaml 的交互逻辑
    /// </summary>
    public partial class MiniPage : Page
    {
        public MiniPage()
        {
            InitializeComponent();
            this.Loaded += MiniPage_Loaded;
            this.DataContext = TeldaRia.App.RandomCall.ViewModel.RandomCallViewModel.Instance;
        }

        void MiniPage_Loaded(object sender, RoutedEventArgs e)
        {
            var mainWindow = MainWindowViewModel.MainWindow;
            // Leaves 20 pixels above the work-area bottom; e.g. a bottom of 1040 and a window
            // height of 200 give Top 820.
            mainWindow.Top = SystemParameters.WorkArea.Bottom - mainWindow.ActualHeight - 20;
            mainWindow.Left = (SystemParameters.WorkArea.Width - mainWindow.ActualWidth) / 2;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            RandomCallViewModel.DisposeVM();
            MainWindowViewModel.MainWindowClose();
        }
    }
}
