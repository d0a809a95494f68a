/*
 * Main window that binds a MainViewModel, shows its messages in message boxes, refuses to close
 * during a push, and copies picked files into the update folder before rereading the local
 * version.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using TeldaRia.App.StudentUpdate.Model;
using TeldaRia.App.StudentUpdate.ViewModel;

namespace TeldaRia.App.StudentUpdate
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        MainViewModel viewModel;
        public MainWindow()
        {
            InitializeComponent();
            viewModel = new MainViewModel();
            viewModel.OnMessage = (s) =>
            {
                MessageBox.Show(s);
            };
            this.DataContext = viewModel;
        }

        /// <summary>
        /// DragMove throws unless the left button is pressed, and the exception is swallowed, so
        /// other clicks do nothing.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception)
            {

            }
        }

        private void UCButton_Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closing is refused while the view model reports a push in progress.
            if (viewModel.Pushing)
            {
                MessageBox.Show("正在推送中,请停止推送后再试");
                return;
            }
            this.Close();
        }

        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
            var result = openFile.ShowDialog();
            if (result == true)
            {
                // Multiselect is left at its default of false, so this loop sees the single chosen
                // file.
                foreach (var fileName in openFile.FileNames)
                {
                    if (File.Exists(fileName))
                    {
                        // Copies into UpdatePath under the same file name, overwriting any
                        // existing file.
                        File.Copy(fileName, System.IO.Path.Combine(viewModel.UpdatePath, System.IO.Path.GetFileName(fileName)),true);
                    }
                }
                // Rereads the local version after copying so LocalUpdateXml reflects the copied
                // files.
                viewModel.LocalUpdateXml = viewModel.ReadLocalVersion();
            }

        }
    }
}
