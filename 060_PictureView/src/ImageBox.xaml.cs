/*
 * Shows a list of picture files full-screen, one at a time, with ink notes drawn on an InkCanvas
 * laid over each picture. Setting F_index is the single path for changing pictures: it saves the
 * current notes next to the old file, loads the new bitmap and its notes, then restores the
 * rotation remembered for that file. The constructor may compose a stroke server from the
 * StrokeSync assembly, which then receives saved and removed strokes in place of the canvas.
 * Remote-control events adjust pen color, size and undo/redo, and local actions are reported to
 * the display and stroke clients. InitFiles must run before UserControl_Loaded, which triggers the
 * first picture load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using IStrokeSync;
using Timer = System.Timers.Timer;
using System.Windows.Ink;
using PictureView.Model;
using System.Windows.Threading;
using PictureView.RemoteControl;
using IRemoteControl;
using Visibility = System.Windows.Visibility;

namespace PictureView
{
    /// <summary>
    /// ImageBox.xaml 的交互逻辑
    /// </summary>
    public partial class ImageBox : Window
    {
        /// <summary>
        /// Picture paths in display order; F_index indexes into this array, and each note file is
        /// named after its entry.
        /// </summary>
        private string[] _files;

        /// <summary>
        /// Set once the current picture's notes are loaded, so an empty canvas before that removes
        /// no note file.
        /// </summary>
        private bool _strokesLoaded;

        /// <summary>
        /// Rotation in degrees (0, 90, 180 or 270) per picture path, written by Rotation and read
        /// back by the F_index setter, so each picture keeps its own turn while paging.
        /// </summary>
        private Dictionary<string, double> _fileAngleDic = new Dictionary<string, double>();

        /// <summary>
        /// Counts quarter turns of the current picture; LoadImage resets it to 0 and the F_index
        /// setter then restores it with rtf.Angle from _fileAngleDic.
        /// </summary>
        private int angle = 0;

        /// <summary>
        /// Backing field for F_index; InitFiles writes it directly so that choosing the start
        /// picture does not load anything yet.
        /// </summary>
        int f_index = 0;
        
        /// <summary>
        /// 缩放比例
        /// </summary>
        private double scale = 1;

        /// <summary>
        /// AllowDefault leaves this null when the StrokeSync catalog exports no IStrokeServer, so
        /// every use below checks for null first.
        /// </summary>
        [Import(typeof(IStrokeServer), AllowDefault = true)]
        private IStrokeServer _strokeServer = null;

        public ImageBox()
        {
            InitializeComponent();

            // Runs after InitializeComponent because composition hands inkContent to the stroke
            // server.
            ComponentLoad();

            //窗口位置
            this.Top = System.Windows.SystemParameters.WorkArea.Top;
            // The window covers the work area, not the full screen, so the taskbar stays visible.
            this.Left = System.Windows.SystemParameters.WorkArea.Left;
            //窗口大小
            this.Width = System.Windows.SystemParameters.WorkArea.Width;
            this.Height = System.Windows.SystemParameters.WorkArea.Height;
            
            this.RegisterEvents();
        }

        /// <summary>
        /// 事件注册
        /// </summary>
        private void RegisterEvents()
        {
            this.Loaded += ImageBox_Loaded;
            this.Unloaded += ImageBox_Unloaded;

            this.Closing += ImageBox_Closing;
        }


        private void ImageBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ProductionDisplayClientLoader.Instance.ProductionDisplayClient?.SetCloseState2Node();
        }

        private void ImageBox_Unloaded(object sender, RoutedEventArgs e)
        {
            _fileAngleDic.Clear();
        }

        private void ImageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // One pen color is converted channel by channel into a WPF color for the canvas and
            // the color button, so both start in the same state.
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml("#ED0A3F");
            System.Windows.Ink.DrawingAttributes defaultAttributes = new System.Windows.Ink.DrawingAttributes();
            defaultAttributes.Color = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            // Width 2 matches WidthButton.PenSize below and the fallback used for non-positive
            // remote sizes.
            defaultAttributes.Height = defaultAttributes.Width = 2;
            defaultAttributes.StylusTip = System.Windows.Ink.StylusTip.Ellipse;
            inkContent.DefaultDrawingAttributes = defaultAttributes;
            ColorButton.CheckedColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            WidthButton.PenSize = 2;

            RegisterStrokeSync();
        }

        private void RegisterStrokeSync()
        {
            // The loader is only a local; the handlers subscribed below are what tie it to this
            // window.
            var remoteControlClient = new RemoteControlLoader();
            remoteControlClient.Listen();
            remoteControlClient.StrokeControlClient.StrokeColorChanged += StrokeControlClient_StrokeColorChanged;
            remoteControlClient.StrokeControlClient.StrokeActionChanged += StrokeControlClient_StrokeActionChanged;
            remoteControlClient.StrokeControlClient.StrokeSizeChanged += StrokeControlClient_StrokeSizeChanged;
        }

        private void StrokeControlClient_StrokeSizeChanged(double? penWidth, double? penHeight)
        {
            // Remote events may arrive off the UI thread, so each change is marshalled through the
            // dispatcher. A value of 0 or less becomes 2; for example penWidth 0 with penHeight
            // null sets width 2 and leaves height unchanged.
            if (penWidth.HasValue)
                inkContent.Dispatcher.Invoke(new Action(() =>
                {
                    inkContent.DefaultDrawingAttributes.Width = penWidth.Value <= 0 ? 2 : penWidth.Value;
                }));
            if (penHeight.HasValue)
                inkContent.Dispatcher.Invoke(new Action(() =>
                {
                    inkContent.DefaultDrawingAttributes.Height = penHeight.Value <= 0 ? 2 : penHeight.Value;
                }));

            // The button is refreshed from the canvas width whether or not a width was sent.
            WidthButton.Dispatcher.Invoke(new Action(() =>
            {
                WidthButton.SetBrushWidth(inkContent.DefaultDrawingAttributes.Width);
            }));
        }

        private void StrokeControlClient_StrokeActionChanged(StrokeActionEnum actype)
        {
            // Only forward and backward act, and only when a stroke server exists; clear and any
            // other action are ignored here.
            switch (actype)
            {
                case StrokeActionEnum.forward:
                    {
                        _strokeServer?.Goforward();
                        break;
                    }
                case StrokeActionEnum.backward:
                    {
                        _strokeServer?.Gobackward();
                        break;
                    }
                case StrokeActionEnum.clear:
                    {
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void StrokeControlClient_StrokeColorChanged(string htmlColor)
        {
            inkContent.Dispatcher.Invoke(new Action(() =>
            {
                // The HTML color string is parsed and copied channel by channel into a WPF color
                // on the UI thread.
                System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(htmlColor);
                inkContent.DefaultDrawingAttributes.Color = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            }));

            ColorButton.Dispatcher.Invoke(new Action(() =>
            {
                ColorButton.SetColor(htmlColor);
            }));
        }

        public int F_index
        {
            get { return f_index; }
            set
            {
                // Topmost is raised for the duration of the change and dropped again at the end of
                // the setter.
                this.Topmost = true;
                //超过最后一张
                if (value > _files?.Length - 1)
                {
                    // Out-of-range values clamp and show a message without saving or reloading;
                    // with 5 files, value 5 leaves f_index at 4.
                    f_index = _files.Length - 1;
                    ShowMsg("最后一张了");
                }
                else if (value < 0)
                {
                    f_index = 0;
                    ShowMsg("第一张了");
                }
                else
                {
                    // Saving must happen before f_index changes, because CurrentIsfFileName is
                    // built from the current index. On the first load the canvas is still empty
                    // and _strokesLoaded is false, so the existing note file is not deleted.
                    SaveStrokes(inkContent.Strokes, CurrentIsfFileName);
                    SaveRemotedStrokes();

                    f_index = value;//获取当前图片索引

                    // LoadImage resets angle to 0, so the stored rotation is applied only after
                    // it.
                    LoadImage();

                    if (_fileAngleDic.ContainsKey(_files[f_index]))
                    {
                        rtf.Angle = _fileAngleDic[_files[f_index]];
                    }
                    else
                    {
                        rtf.Angle = 0;
                    }
                    // Turns degrees back into quarter turns, e.g. 270 gives 3, so the next
                    // Rotation continues from there.
                    angle = (int)(rtf.Angle / 90);
                    stf.ScaleX = stf.ScaleY = RotateScale(angle);
                }

                // Shows a one-based position such as "3/10".
                lblPageNum.Content = string.Format("{0}/{1}", f_index + 1, _files?.Length);//设置当前页数
                this.Topmost = false;
            }
        }

        /// <summary>
        /// 初始化图片文件
        /// </summary>
        /// <param name="files"></param>
        /// <param name="selectFile"></param>
        public void InitFiles(string[] files, string selectFile = null)
        {
            _files = files;
            f_index = 0;
            // Cleared so that the save on the first F_index assignment cannot remove note files of
            // the new list.
            _strokesLoaded = false;

            if (selectFile != null)
            {
                // A selectFile not in the list gives IndexOf -1, which Math.Max turns into 0.
                f_index = Math.Max(0, _files.ToList().IndexOf(selectFile));
            }

            if (_files?.Length > 0) ProductionDisplayClientLoader.Instance.ProductionDisplayClient?.SetStartState2Node(System.IO.Path.GetFileName(_files[f_index]));
        }


        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_files?.Length > 0)//判断是否有图片
            {
                inkContent.IsEnabled = true;
                // Assigning the field's own value runs the setter, which is what actually loads
                // the picture.
                F_index = f_index;//加载图片
            }
            else
            {
                ShowMsg("没有可以查看的图片");
                inkContent.IsEnabled = false;
            }

            inkContent.EditingModeChanged += InkContent_EditingModeChanged;
            // Starting in None means clicks do not draw until the pen button is used.
            inkContent.EditingMode = InkCanvasEditingMode.None;
        }

        private void InkContent_EditingModeChanged(object sender, RoutedEventArgs e)
        {
            // Any mode change hides both the pen and eraser panels.
            SetPen.Visibility = Visibility.Collapsed;
            setEraser.Visibility = Visibility.Collapsed;

            switch (inkContent.EditingMode)
            {
                case InkCanvasEditingMode.None:
                    {
                        inkContent.Cursor = System.Windows.Input.Cursors.Arrow;
                        break;
                    }
                case InkCanvasEditingMode.Ink:
                    {
                        rdoEraser.IsChecked = false;
                        setEraser.Visibility = Visibility.Collapsed;
                        inkContent.Cursor = System.Windows.Input.Cursors.Pen;
                        break;
                    }
                case InkCanvasEditingMode.EraseByPoint:
                    {
                        // The custom cursor is built from a resource byte array; EraseByStroke,
                        // set by rdoEraser, falls to default and keeps the current cursor.
                        inkContent.Cursor = new Cursor(new MemoryStream(PictureView.Properties.Resources.earser));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 加载当前图片
        /// </summary>
        private void LoadImage()
        {
            angle = 0;

            //单纯读取文件，读取的文件带有绝对路径问题。
            BitmapImage theBitmap = ReadImage();

            // A failed read has already shown its error in ReadImage; the window then closes.
            if (theBitmap == null)
            {
                this.Close();
                return;
            }

            //自适应大小(大于窗体大小)
            if (theBitmap.PixelWidth > mainGrid.ActualWidth || theBitmap.PixelHeight > mainGrid.ActualHeight)
            {
                //如果图片宽高比大于窗体宽高比
                if ((double)theBitmap.PixelWidth / theBitmap.PixelHeight > mainGrid.ActualWidth / mainGrid.ActualHeight)
                {
                    // A picture larger than the grid in either direction is fitted keeping its
                    // aspect ratio. Example: 4000x2000 in a 1600x900 grid has ratio 2 > 1.78, so
                    // width 1600 and height 2000*1600/4000 = 800.
                    inkContent.Height = theBitmap.PixelHeight * mainGrid.ActualWidth / theBitmap.PixelWidth;
                    inkContent.Width = mainGrid.ActualWidth;
                }
                else
                {
                    // Example: 1000x2000 in 1600x900 has ratio 0.5, so height 900 and width
                    // 1000*900/2000 = 450.
                    inkContent.Height = mainGrid.ActualHeight;
                    inkContent.Width = theBitmap.PixelWidth * mainGrid.ActualHeight / theBitmap.PixelHeight;
                }
            }
            //足够大不伸展
            else
            {
                // Pictures that fit are kept at their pixel size.
                inkContent.Width = theBitmap.PixelWidth;
                inkContent.Height = theBitmap.PixelHeight;
            }

            imgBox.Source = theBitmap;

            imgBox.Stretch = Stretch.None; //图片初始化为正常大小

            // The canvas is cleared first, then saved notes go to the stroke server when one was
            // composed, otherwise straight into inkContent.Strokes.
            inkContent.Strokes.Clear();

            if (File.Exists(CurrentIsfFileName))
            {
                FileStream fs = File.Open(this.CurrentIsfFileName, FileMode.Open, FileAccess.Read);
                var savedStrokes = new System.Windows.Ink.StrokeCollection(fs);
                if (_strokeServer != null) _strokeServer.InitCurrentStrokes(savedStrokes);
                else inkContent.Strokes.Add(savedStrokes);
                fs.Close();
            }

            // Removed strokes are restored only when a stroke server exists, since only it keeps
            // them.
            if (_strokeServer != null && File.Exists(this.CurrentRemovedIsfFileName))
            {
                FileStream fs = File.Open(this.CurrentRemovedIsfFileName, FileMode.Open, FileAccess.Read);
                _strokeServer.InitCurrentRemovedStrokes(new System.Windows.Ink.StrokeCollection(fs));
                fs.Close();
            }
            // From here on an empty canvas means the notes were erased, so saving it removes the
            // note file.
            _strokesLoaded = true;
        }

        internal void Navigate2Image(string pk)
        {
            if (_files.Length == 0) return;

            int index = -1;
            for (int i = 0; i < _files.Length; i++)
            {
                // Matches on file name only, ignoring case; the first match wins, and no match
                // leaves the current picture shown.
                if (Path.GetFileName(_files[i]).Equals(pk, StringComparison.CurrentCultureIgnoreCase))
                {
                    index = i;
                    break;
                }
            }
            if (index > -1)
            {
                F_index = index;
            }
        }

        /// <summary>
        /// 加载图片文件
        /// </summary>
        /// <returns></returns>
        private BitmapImage ReadImage()
        {
            BitmapImage bitmap;

            try
            {
                string imageFile = _files[F_index];
                byte[] bytes;
                // The file is read fully into memory and closed before decoding, so the bitmap is
                // built from a MemoryStream and the picture file is not held open afterwards.
                using (BinaryReader binReader = new BinaryReader(File.Open(imageFile, FileMode.Open, FileAccess.Read)))
                {
                    FileInfo fileInfo = new FileInfo(imageFile);
                    bytes = binReader.ReadBytes((int)fileInfo.Length);
                }
                bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = new MemoryStream(bytes);
                bitmap.EndInit();
                return bitmap;
            }
            catch (Exception ee)
            {
                // Any error is shown to the user and turned into a null result, which LoadImage
                // treats as a reason to close.
                System.Windows.MessageBox.Show(ee.Message);
                return null;
            }
        }

        private void ShowMsg(string msg)
        {
            // Invoke lets this run from any thread while the UI work happens on the dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                msgBox.Visibility = Visibility.Visible;
                textBlock.Text = msg;
                DoubleAnimation show = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(500)));
                msgBox.BeginAnimation(OpacityProperty, show);
                DoubleAnimation hide = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(2000)));
                msgBox.BeginAnimation(OpacityProperty, hide);
                // System.Timers.Timer fires on a pool thread, so the collapse is sent back through
                // the dispatcher; stopping on the first tick makes it fire once.
                Timer timer = new Timer(2000);
                timer.Elapsed += new System.Timers.ElapsedEventHandler((s, e) =>
                {
                    timer.Stop();
                    this.Dispatcher.Invoke(new Action(() => msgBox.Visibility = Visibility.Collapsed));
                });
                timer.Start();
            }));
        }


        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            // If the mode actually changes, the EditingModeChanged handler collapses SetPen first
            // and the toggle below then shows it; clicking again while already in Ink hides it.
            inkContent.EditingMode = InkCanvasEditingMode.Ink;

            //此次点击SetPen按钮的动作是SetPen控件处于关闭状态还是显示状态
            SetPen.Visibility = SetPen.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

            setEraser.Visibility = Visibility.Collapsed;
        }
        private void btnRotate_Click(object sender, RoutedEventArgs e)
        {
            Rotation();
            // The angle is reported after Rotation so the node receives the new value.
            ProductionDisplayClientLoader.Instance.ProductionDisplayClient?.SetRotationState2Node(rtf.Angle);
        }

        //旋转图片(不需按钮触发)
        internal void Rotation()
        {
            // Rotating around the center keeps the canvas in place inside the grid.
            inkContent.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
            // angle keeps counting; the modulo maps it to 0, 90, 180 or 270, e.g. angle 5 gives
            // 90.
            angle++;
            rtf.Angle = 90 * (angle % 4);
            stf.ScaleX = stf.ScaleY = RotateScale(angle);
            //记录角度
            _fileAngleDic[_files[F_index]] = rtf.Angle;
        }
        //旋转比例
        private double RotateScale(int Angle)
        {
            double Scale = 1;
            // A canvas narrower than the grid height already fits when turned sideways, so it is
            // not scaled.
            if (inkContent.Width < mainGrid.ActualHeight) { return Scale; }
            // For 90 or 270 degrees the canvas width must fit the grid height: width 1600 with
            // grid height 900 gives 0.5625. Even turns give 1/1, i.e. no scaling.
            if (Angle % 2 == 1)
            {
                Scale = mainGrid.ActualHeight / inkContent.Width;
            }
            else
            {
                Scale = 1 / Scale;
            }
            return Scale;

        }
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the local canvas; the empty canvas is written at the next page change or
            // close, which deletes the note file.
            inkContent.Strokes.Clear();
            rdoClear.IsChecked = false;
            setEraser.Visibility = Visibility.Collapsed;
            ProductionDisplayClientLoader.Instance.StrokeControlClient?.SetStrokeActionState2Node(StrokeActionEnum.clear);
        }
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // The setter clamps the index, so at either end the reported name is still the first
            // or last picture.
            F_index--;
            ProductionDisplayClientLoader.Instance.ProductionDisplayClient?.SetPagingState2Node(System.IO.Path.GetFileName(_files[f_index]));
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            F_index++;
            ProductionDisplayClientLoader.Instance.ProductionDisplayClient?.SetPagingState2Node(System.IO.Path.GetFileName(_files[f_index]));
        }
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            CloseCanvas();
        }
        /// <summary>
        /// Notes live beside the picture as its path plus ".isf"; removed strokes add ".rmd". Both
        /// follow F_index, so read them before changing it.
        /// </summary>
        private string CurrentIsfFileName => $"{_files[F_index]}.isf";
        private string CurrentRemovedIsfFileName => $"{_files[F_index]}.isf.rmd";

        public void CloseCanvas()
        {
            // Notes are saved before Close so the current picture's work is kept.
            SaveStrokes(inkContent.Strokes, CurrentIsfFileName);
            SaveRemotedStrokes();
            this.Close();
        }

        /// <summary>
        /// 保存远程删除笔迹
        /// </summary>
        private void SaveRemotedStrokes()
        {
            if (_strokeServer == null) return;
            // The server's removed list is emptied after saving so it is not carried over to the
            // next picture.
            SaveStrokes(_strokeServer.GetCurrentRemovedStrokes(), CurrentRemovedIsfFileName);
            _strokeServer.EmptyCurrentRemovedStrokes();
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            inkContent.EditingMode = InkCanvasEditingMode.None;
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {

            //此次点击橡皮擦按钮的动作是setEraser控件处于关闭状态还是显示状态
            setEraser.Visibility = setEraser.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

            SetPen.Visibility = Visibility.Collapsed;
        }

        private void rdoEraser_Checked(object sender, RoutedEventArgs e)
        {
            // EraseByStroke removes whole strokes that the eraser touches.
            inkContent.EditingMode = InkCanvasEditingMode.EraseByStroke;

            setEraser.Visibility = Visibility.Collapsed;
        }

        private void ColorButton_OnChecked(System.Windows.Controls.RadioButton obj)
        {
            // The chosen color is read from the radio button's background, which must be a
            // SolidColorBrush, then reported as an HTML string.
            inkContent.DefaultDrawingAttributes.Color = (obj.Background as System.Windows.Media.SolidColorBrush).Color;

            SetPen.Visibility = Visibility.Collapsed;
            ProductionDisplayClientLoader.Instance.StrokeControlClient?.SetColorState2Node(System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(inkContent.DefaultDrawingAttributes.Color.A, inkContent.DefaultDrawingAttributes.Color.R,
                inkContent.DefaultDrawingAttributes.Color.G, inkContent.DefaultDrawingAttributes.Color.B)));
        }

        private void WidthButton_OnChecked(System.Windows.Controls.RadioButton obj)
        {
            // The radio button's FontSize gives the pen size, applied to both width and height so
            // the tip stays round.
            inkContent.DefaultDrawingAttributes.Width = inkContent.DefaultDrawingAttributes.Height = obj.FontSize;
            SetPen.Visibility = Visibility.Collapsed;
            ProductionDisplayClientLoader.Instance.StrokeControlClient.SetStrokeSize2Node(inkContent.DefaultDrawingAttributes.Width, inkContent.DefaultDrawingAttributes.Height);
        }

        private void SaveStrokes(System.Windows.Ink.StrokeCollection strokeCollection, string inkFileName)
        {
            // A null collection writes nothing, and an empty one removes any existing file once the
            // picture's notes are loaded.
            // Otherwise FileMode.Create overwrites it.
            if (strokeCollection == null) return;
            // Compressed ISF format is written via the second argument of Save.
            if (strokeCollection.Count == 0)
            {
                if (_strokesLoaded && File.Exists(inkFileName)) File.Delete(inkFileName);
                return;
            }

            FileStream fs = null;
            try
            {
                fs = new FileStream(inkFileName, FileMode.Create);
                strokeCollection.Save(fs, true);
            }
            finally
            {
                // The stream is closed even when saving throws.
                if (fs != null) fs.Close();
            }
        }

        #region 加载组件
        private void ComponentLoad()
        {
            CatalogLoad();
        }

        private void CatalogLoad()
        {
            //加载StrokeSync程序集
            AssemblyCatalog catalog = new AssemblyCatalog(System.Reflection.Assembly.Load("StrokeSync"));

            CompositionContainer container = new CompositionContainer(catalog);
            container.ComposeParts(this);
            if (_strokeServer != null)
            {
                // The server receives the canvas before it starts listening on the configured
                // port.
                _strokeServer.RegisterCanvas(inkContent);
                //连接服务
                _strokeServer.ListenAsync(StartParaModel.Instance.Port);
            }
        }
        #endregion
    }
}
