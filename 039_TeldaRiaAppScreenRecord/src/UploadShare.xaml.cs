/*
 * Uploads a recorded video in the background as soon as the window loads, using UploadViewModel.
 * It also lets the user copy the QR code shown in qrCtr to the clipboard or save it as a PNG.
 * Messages from the view model and from local actions appear in a banner that a one-shot timer
 * hides after 3 seconds. Closing the window by any route tells the node that sharing is off.
 * CloseWin and SaveQRCodeImage are public so remote commands handled in Recording can reach them.
 */
using TeldaRia.App.ScreenRecord.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Threading;
namespace TeldaRia.App.ScreenRecord
{
    /// <summary>
    /// UploadShare.xaml 的交互逻辑
    /// </summary>
    public partial class UploadShare : Window
    {
        /// <summary>
        /// The path of the video to upload. It also serves as the base name when the QR image is
        /// saved without a chosen file.
        /// </summary>
        private string _videoFile;
        UploadViewModel viewModel;

        public UploadShare(string videoFile)
        {
            InitializeComponent();
            _videoFile = videoFile;
            viewModel = new UploadViewModel();
            // OnMessage may be raised from the upload thread, so the handler queues ShowMessage
            // onto the dispatcher.
            viewModel.OnMessage += new Action<string>(ViewModel_OnMessage);
            this.DataContext = viewModel;
            this.Loaded += new RoutedEventHandler(UploadShare_Loaded);
            this.Closing+=new System.ComponentModel.CancelEventHandler(UploadShare_Closing);
        }

        void UploadShare_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs for every close, including closes made through CloseWin.
            RecordScreenClientLoader.Instance.RecordScreenClient.SetShareState2Node(false);
        }


        private void ViewModel_OnMessage(string obj)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowMessage(obj);
            }));
        }

        /// <summary>
        /// Must run on the UI thread. While the timer exists, a banner is already showing and new
        /// messages are dropped. For example, a message at 0 s shows, a second at 1 s is ignored,
        /// and the banner hides at 3 s. A period of 0 makes the timer fire once; it then clears
        /// itself so the next message can show.
        /// </summary>
        private void ShowMessage(string obj)
        {
            if (timer == null)
            {
                timer = new System.Threading.Timer((o) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        bdMessage.Visibility = System.Windows.Visibility.Collapsed;
                    }));
                    timer.Dispose();
                    timer = null;
                }, obj, 3000, 0);
                bdMessage.Visibility = System.Windows.Visibility.Visible;
                lblMessage.Content = obj;
            }
        }

        void UploadShare_Loaded(object sender, RoutedEventArgs e)
        {
            // The upload runs on a worker thread so the window stays responsive.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                viewModel.Upload(_videoFile);
            });
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            var img = GetQRCodeImage();
            Clipboard.SetData(System.Windows.DataFormats.Bitmap, img);
            ShowMessage("复制成功!");
        }

        private BitmapImage GetQRCodeImage()
        {
            var imgQR = qrCtr.WBitmap;
            BitmapImage img = new BitmapImage();
            using (MemoryStream stream = new MemoryStream())
            {
                // The QR bitmap is re-encoded to PNG in memory and decoded into a new BitmapImage,
                // independent of the control's bitmap.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(imgQR));
                encoder.Save(stream);
                stream.Position = 0;
                img.BeginInit();
                img.CacheOption = BitmapCacheOption.OnLoad;	// 图片加载完成后，文件流可以关闭
                img.StreamSource = stream;
                img.EndInit();
                // Freezing makes the image read-only so it can be used off the thread that created
                // it.
                img.Freeze();
            }
            return img;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "*.png|PNG";
            dlg.Title = "保存二维码";
            dlg.DefaultExt = "png";
            dlg.CheckFileExists = false;
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (dlg.ShowDialog() == true)
            {
                SaveQRCodeImage(dlg.FileName);
            }
        }

        public void SaveQRCodeImage(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // With no name given, a video at C:\v\a.mp4 gives C:\v\a.png.
                fileName = _videoFile.Replace(".mp4", ".png");
            }
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(GetQRCodeImage()));
            // FileMode.Create overwrites any existing file with the same name.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(fileStream);
            }
            ShowMessage("保存成功!");

        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is pressed, and MouseDown fires for any
                // button, so the exception is swallowed.
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        private void UC_Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseWin();
        }

        System.Threading.Timer timer;

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWin()
        {
            // Invoke marshals the close onto the UI thread, so remote commands can call this from
            // any thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Close();
            }));
        }
    }
}
