/*
 * Runs a single import on startup. The window binds to the application's shared view model and
 * subscribes to its completion event. When the window has loaded, it asks for a PowerPoint file,
 * resets the view model and starts the conversion. Once conversion reports completion, the process
 * ends. On failure an error dialog is shown first. If no file is chosen, the process exits before
 * conversion ever starts.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using TeldaRia.App.ImportCourseware.ViewModel;
using static TeldaRia.Core.Common.Logger;
using MessageBox = TeldaRia.Core.Control.Controls.MsgBox.MessageBoxDlg;

namespace TeldaRia.App.ImportCourseware
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            // Bindings in the window read FileName, CurrentProgress and TotalProgress from this
            // shared view model.
            this.DataContext = App.Instance.ImportCursewareViewModel;
            // The view model raises this event from the converter's callbacks, so any UI work in
            // the handler goes through the Dispatcher.
            App.Instance.ImportCursewareViewModel.ConvertCompleted += new ImportCoursewareViewModel.ConvertCompletedEventHandle<string>(ImportCursewareViewModel_ConvertCompleted);
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        /// <summary>
        /// 弹出文件选择对话框开始进行转换
        /// </summary>
        private void StartDialog()
        {
            OpenFileDialog ppOpenDialog = new OpenFileDialog();
            // For the Office2003 version only .ppt files are offered; any other version allows
            // both .ppt and .pptx.
            if (App.Instance.PowerPointVersion.GetVersion() == PowerPoint2Image.Interface.OfficeVersion.Office2003)
            {
                ppOpenDialog.Filter = "幻灯片(97-2003)|*.ppt;";
            }
            else
            {
                ppOpenDialog.Filter = "幻灯片|*.ppt;*.pptx";
            }
            ppOpenDialog.ShowDialog();
            string fileName = ppOpenDialog.FileName;
            // An empty name means the dialog was cancelled, and a missing file is treated the same
            // way. Exiting here means MainWindow_Loaded never reaches Start.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                Environment.Exit(0);
                return;
            }
            // MainWindow_Loaded passes this value to Start, so the dialog must run before Start.
            App.Instance.ImportCursewareViewModel.PptFile = fileName;
        }

        /// <summary>
        /// 窗口加载完成时开始转换
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            StartDialog();
            // Reset clears the file name and both progress values, and Start then sets FileName
            // again.
            App.Instance.ImportCursewareViewModel.Reset();
            App.Instance.ImportCursewareViewModel.Start(App.Instance.ImportCursewareViewModel.PptFile);
        }

        /// <summary>
        /// 转换完成结束程序
        /// </summary>
        /// <param name="error">错误消息</param>
        private void ImportCursewareViewModel_ConvertCompleted(string error)
        {
            // A null or empty error means success, and the process exits at once.
            if (!string.IsNullOrEmpty(error))
            {
                try
                {
                    // The dialog is queued on the UI thread. Exit runs only after the modal dialog
                    // is closed, and the catch covers only the queuing.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox msgBox = new MessageBox();
                        msgBox.InitialData("导入失败," + error, "警告", MessageBoxButtons.OK, Core.Control.Controls.MsgBox.MessageBoxDlgIcon.Error, false);
                        msgBox.StartPosition = FormStartPosition.CenterScreen;
                        msgBox.ShowInTaskbar = false;
                        msgBox.ShowDialog();
                        Environment.Exit(0);
                    }));
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
            else
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only resets the displayed state before the window closes.
            App.Instance.ImportCursewareViewModel?.Cancel();
            Close();
        }
    }
}
