/*
 * Update window bound to an UpdateViewModel that loads a skin dictionary, blocks closing while a
 * download or push runs, imports a zip package by extracting it into the upload folder, exports
 * the downloaded package as a zip, and lists students whose version differs from the remote one.
 * Status text goes to a label that a one-shot timer hides five seconds after the latest message.
 * The view model's OnMessage uses the same label, and every update is marshalled to the UI thread.
 * Closing the window disposes the view model and drops the reference.
 */
using Ionic.Zip;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TeldaRia.App.StudentUpdate.Model;
using TeldaRia.App.StudentUpdate.ViewModel;
using TeldaRia.Core.Common;
using StateManager.Interface;
using StateManager.Interface.Model;

namespace TeldaRia.App.StudentUpdate
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        /// <summary>
        /// Nulled in the Closed handler once it has been disposed.
        /// </summary>
        UpdateViewModel _viewModel;
        /// <summary>
        /// One-shot hide timer; null means no hide is pending, and the next ShowMessage creates a
        /// new one.
        /// </summary>
        Timer timer;
        public UpdateWindow()
        {
            InitializeComponent();
            _viewModel = new UpdateViewModel();
            // ShowMessage dispatches to the UI thread itself, so this callback can be raised from
            // any thread.
            _viewModel.OnMessage = new Action<string,System.Windows.Media.Color>(ShowMessage);
            this.DataContext = _viewModel;
            this.Closing += UpdateWindow_Closing;
            this.Closed += UpdateWindow_Closed;
            SetStyles();
        }

        private void SetStyles()
        {
            string styleSource = GlobalVariant.GetValue<string>("skin");
            // The skin name picks a XAML dictionary under Styles in TeldaRia.Core.Styles.
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/TeldaRia.Core.Styles;component/Styles/" + styleSource + ".xaml") });
        }

        private void UpdateWindow_Closed(object sender, EventArgs e)
        {
            _viewModel.Dispose();
            _viewModel = null;
        }

        private void UpdateWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_viewModel.IsDownloading)
            {
                MessageBox.Show("正在下载,请完成后再关闭");
                e.Cancel = true;
            }
            // Both checks run, so with a download and a push active together the user sees two
            // message boxes before the close is cancelled.
            if (_viewModel.Pushing)
            {
                MessageBox.Show("正在推送,请停止后再关闭");
                e.Cancel = true;
            }
            // A cancelled close marks the StudentUpdate menu entry as selected again through the
            // state manager, since the window stays open.
            if (e.Cancel)
            {
                //回退状态
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo() { Key = "StudentUpdate", SyncInfo = new SyncInfo() { Selected = true } });
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left mouse button is down, so presses with other buttons
            // are ignored here.
            try
            {
                this.DragMove();
            }
            catch (Exception)
            {

            }
        }

        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            // The upload option is ticked before the dialog opens, so it stays ticked even if the
            // user cancels.
            chkUpload.IsChecked = true;
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Multiselect = false;
            openFile.Filter = "zip|*.zip";
            var result = openFile.ShowDialog();
            if (result == true)
            {
                if (!Directory.Exists(_viewModel.UploadPath))
                {
                    Directory.CreateDirectory(_viewModel.UploadPath);
                }
                string fileName = openFile.FileName;
                if (File.Exists(fileName))
                {
                    try
                    {
                        // Unzip rethrows extraction errors, which reach the catch below; the
                        // callback runs only after every entry has been handled, and it reloads
                        // the update XML from the upload folder.
                        Unzip(fileName, _viewModel.UploadPath, () =>
                        {
                            _viewModel.UploadUpdateXml = _viewModel.ReadUpdateXml(_viewModel.UploadPath);
                            ShowMessage("上传成功!",Colors.LimeGreen);
                        });
                    }
                    catch (Exception)
                    {
                        ShowMessage("上传失败!", Colors.Red);
                    }
                }
            }
        }

        private void Unzip(string sourceFile, string targetDir, Action callback)
        {
            // A null or missing source file returns without extracting or calling back, so the
            // caller shows no message in that case.
            if(sourceFile==null)return;
            try
            {
                if (File.Exists(sourceFile))
                {
                    // Entry names are decoded with the system default code page, the same encoding
                    // the export uses.
                    using (ZipFile zipFile = new ZipFile(sourceFile, Encoding.Default))
                    {
                        foreach (ZipEntry entry in zipFile)
                        {
                            // Entries that would resolve outside the target folder are logged and
                            // skipped, and extraction continues with the rest of the archive.
                            if (!IsInsideDirectory(targetDir, entry.FileName))
                            {
                                Logger.Log.ErrorFormat("文件解压出错:{0}", entry.FileName);
                                continue;
                            }
                            entry.Extract(targetDir, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.ErrorFormat("文件解压出错:{0}", ex.Message);
                throw ex;
            }
        }

        private static bool IsInsideDirectory(string baseDir, string entryName)
        {
            string root = Path.GetFullPath(baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="color"></param>
        private void ShowMessage(string txt, Color color)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                lblError.Content = txt;
                lblError.Foreground = new SolidColorBrush(color);
                lblError.Visibility = System.Windows.Visibility.Visible;
                // Only one timer exists at a time; a new message while one is pending just
                // restarts its countdown.
                if (timer == null)
                {
                    // The callback runs on a thread-pool thread; it disposes the timer and clears
                    // the field so the next message builds a fresh one, then hides the label
                    // through the dispatcher.
                    timer = new Timer((s) =>
                    {
                        timer.Dispose();
                        timer = null;
                        HideMessage();
                    });
                }
                // Due in 5000 ms with period 0, so the callback fires once; each later message
                // moves the hide to five seconds after that message.
                timer.Change(5000, 0);
            }));
        }

        private void HideMessage()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                lblError.Visibility = System.Windows.Visibility.Hidden;
            }));
        }

        private void UCButton_Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 能升级的学生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowStu_Click(object sender, RoutedEventArgs e)
        {
            // Keeps students whose version differs from the remote VersionCode converted to int
            // and passes their uname values; for a remote code of 12, students on 11 or 13 are
            // listed and those on 12 are not.
            StudentWindow studentWindow = new StudentWindow(_viewModel.UpdateInfos.Where(s=>s.version!=Convert.ToInt32(_viewModel.RemoteUpdateXml.VersionCode)).Select(info=>info.uname).ToArray());
            studentWindow.ShowDialog();
        }

        /// <summary>
        /// 使用下载的版本更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            // This handler only ticks the download option.
            chkDownload.IsChecked = true;
        }

        /// <summary>
        /// 导出下载的更新包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string dir = _viewModel.DownloadPath;
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                // Export needs the download folder to hold exactly two files that CheckUpdateApk
                // accepts; otherwise the click does nothing and shows no message.
                if (files.Length == 2 && _viewModel.CheckUpdateApk(dir))
                {
                    SaveFileDialog sdialog = new SaveFileDialog();
                    sdialog.Filter = "zip|*.zip";
                    var result = sdialog.ShowDialog();
                    if (result == true)
                    {
                        string fileName = sdialog.FileName;
                        using (ZipFile zipFile = new ZipFile(Encoding.Default))
                        {
                            // Files go at the archive root with no folder path, so importing the
                            // zip through Unzip puts them directly into the upload folder.
                            zipFile.AddFiles(files, "");
                            zipFile.Save(fileName);
                        }
                        ShowMessage("导出成功!",Colors.LimeGreen);
                    }
                }

            }
        }
    }
}
