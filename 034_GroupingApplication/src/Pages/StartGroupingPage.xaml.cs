using System;
using System.Windows;
using System.Windows.Controls;

namespace Grouping.Application.Pages
{
    /// <summary>
    /// The class and its student count; the number of groups (within the configured bounds) and a
    /// new split, or the saved grouping.
    /// </summary>
    public partial class StartGroupingPage : Page
    {
        public StartGroupingPage()
        {
            InitializeComponent();
            DataContext = App.Instance.ViewModelInstance;
        }

        private void btn_Start_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reading the editor's count checks it against the bounds.
                App.Instance.ViewModelInstance.GroupCount = groupCountEditor.GroupCount;
            }
            catch (ArgumentOutOfRangeException exception)
            {
                MessageBox.Show(exception.Message);
                return;
            }
            App.Instance.ViewModelInstance.Start();
            NavigationService?.Navigate(new SaveGroupingPage());
        }

        private void btn_Show_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new SaveGroupingPage());
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            App.Instance.Shutdown();
        }
    }
}
