using System.Windows;
using System.Windows.Controls;
using AnswerFirst.Application.ViewModel;

namespace AnswerFirst.Application.Pages
{
    /// <summary>
    /// The winner, in a bar at the bottom of the screen, with praise and a new round.
    /// </summary>
    public partial class MiniPage : Page
    {
        /// <summary>
        /// The window's Top before it moved down, for the SecondPage that follows.
        /// </summary>
        internal static double AnswerFirstTopRecord;

        public MiniPage()
        {
            InitializeComponent();
            DataContext = App.AnswerFirstViewModel;
            Loaded += MiniPage_Loaded;
        }

        private void MiniPage_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = System.Windows.Application.Current.MainWindow;
            AnswerFirstTopRecord = window.Top;
            window.Left = (SystemParameters.WorkArea.Width - window.ActualWidth) * 0.5;
            window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight - 20;
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new SecondPage { TopRecord = AnswerFirstTopRecord });
            App.AnswerFirstStartViewModel.ReStartCommand.Execute(null);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel.Instance.CloseMainWindow();
        }
    }
}
