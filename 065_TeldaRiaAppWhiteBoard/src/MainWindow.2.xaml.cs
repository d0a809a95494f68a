using EventSource4Net;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TeldaRia.App.WhiteBoard.ViewModel;

namespace TeldaRia.App.WhiteBoard
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly ILog log = LogManager.GetLogger(typeof(MainWindow));
        private WhiteBoardModel _whiteBoard;
        private int _currentIndex;
        private int _angle = 0;

        /// <summary>
        /// Pixel size of the last loaded image. GetResultImage uses it as the output size.
        /// </summary>
        private double imgHeight;
        private double imgWidth;

        private string _userDir;
        private string editingPath;
        private string classroomDir;

        private bool isMT = false;
        /// <summary>
        /// Set by stroke collected/erased and cleared on LoadPage. CachePage re-renders only while
        /// it is set.
        /// </summary>
        private bool StrokesIsChanged = false;
        private double _defaultSize = 4;
        private Color _defaultColor = Colors.Red;
        private string[] exts = new string[]
        { ".jpg",".jpeg",".png",".bmp",".gif",".tiff" };

        /// <summary>
        /// The record folder name is stamped to the millisecond, so each window gets its own
        /// folder.
        /// </summary>
        public MainWindow(string userDir) : this()
        {
            _userDir = userDir;
            editingPath = Path.Combine(userDir, "editing");
            classroomDir = Path.Combine(userDir, "课堂记录", "板书", "板书_" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            if (!Directory.Exists(classroomDir))
                Directory.CreateDirectory(classroomDir);
        }
        private MainWindow()
        {
            InitializeComponent();
            this.Closed += MainWindow_Closed;

            PageGrid.DataContext = ImgPagerViewModel.Instance;
            SetStyles();
        }
        /// <summary>
        /// Clearing Resources drops anything defined earlier. The skin dictionary named by
        /// ImgPagerViewModel.skin supplies "mainBg".
        /// </summary>
        private void SetStyles()
        {
            this.Resources.Clear();
            this.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri(@"pack://application:,,,/TeldaRia.App.WhiteBoard;component/styles/" + ImgPagerViewModel.skin + ".xaml", UriKind.Absolute)
            });
        }
        ~MainWindow()
        {
            _whiteBoard = null;
            exts = null;
            Dispose();
        }
        /// <summary>
        /// Arguments are the copied path, the zero-based file index and the total count. Skipped
        /// files raise nothing.
        /// </summary>
        public event Action<string, int, int> ExportProcess;

        /// <summary>
        /// The bottom margin is the taskbar height plus 15. On a 1080 screen with a 1040 work area,
        /// that gives 55.
        /// </summary>
        private void BoardWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var attributes = new DrawingAttributes();
            attributes.Color = DefaultColor;
            attributes.Height = DefaultSize;
            attributes.Width = DefaultSize;
            attributes.StylusTip = StylusTip.Ellipse;
            inkContent.DefaultDrawingAttributes = attributes;
            inkContent.ForceCursor = true;
            inkContent.EditingModeChanged += InkContent_EditingModeChanged;
            SetWinMax();
            inkContent.Cursor = Cursors.Pen;
            ColorButton.CheckedColor = new SolidColorBrush(DefaultColor);
            WidthButton.PenSize = DefaultSize;
            inkContent.StrokeCollected += Strokes_Changed;
            inkContent.StrokeErased += Strokes_Changed;
            StateChanged += MainWindow_StateChanged;
            var tmp = SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height + 15;
            ToolBottomBar.Margin = new Thickness(0, 0, 120, tmp);
            try
            {
                SSEListenStart();
            }
            catch
            {
                isMT = false;
                listener?.Dispose();
            }
        }

        /// <summary>
        /// A restore re-announces the page to the presenter. Minimizing posts an empty id. The XAML
        /// StateChanged handler also runs on every change.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState != WindowState.Minimized)
            {
                OnPageChange();
                this.Focus();
                return;
            }
            PostMsg(JsonConvert.SerializeObject(new Presenter { id = "" }));
        }

        private void Strokes_Changed(object sender, EventArgs e)
        {
            StrokesIsChanged = true;
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                OnWindowClosed?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InkContent_EditingModeChanged(object sender, RoutedEventArgs e)
        {
            switch (inkContent.EditingMode)
            {
                case InkCanvasEditingMode.None:
                    inkContent.Cursor = Cursors.Arrow;
                    btnDefault.IsChecked = true;
                    setEraser.Visibility = SetPen.Visibility = Visibility.Hidden;
                    break;
                case InkCanvasEditingMode.Ink:
                    inkContent.Cursor = Cursors.Pen;
                    rdoEraser.IsChecked = false;
                    setEraser.Visibility = Visibility.Hidden;
                    btnPen.IsChecked = true;
                    break;
                case InkCanvasEditingMode.EraseByPoint:
                    inkContent.Cursor = new Cursor(new MemoryStream(Properties.Resources.earser));
                    rdoEraser.IsChecked = true;
                    btnEraser.IsChecked = true;
                    SetPen.Visibility = Visibility.Hidden;
                    break;
            }
        }

        #region 方法
        public event EventHandler OnWindowClosed;

        /// <summary>
        /// Returns the index after clamping, so stepping back from page 0 stays at 0.
        /// </summary>
        public int PreviousPage()
        {
            CurrentIndex--;
            return CurrentIndex;
        }

        public int NextPage()
        {
            CurrentIndex++;
            return CurrentIndex;
        }

        public void JumpPage(int pageIndex)
        {
            CurrentIndex = pageIndex;
        }
        //导入文件到editing 目录，然后生成页对象
        public bool ImportPages(string fileNames)
        {
            try
            {
                var files = GetArgsFiles(fileNames);
                if (files == null)//输出错误提示
                    return false;
                //加载新内容前清空老缓存
                ClearSaved();
                //wb  对象的页复制一份到editing目录里备份
                for (int i = 0; i < files.Length; i++)
                {
                    var sourcePath = files[i];
                    if (File.Exists(sourcePath))
                    {
                        var destPath = Path.Combine(editingPath, Path.GetFileName(sourcePath));
                        var destPath2 = (Path.Combine(classroomDir, Path.GetFileName(sourcePath) ?? ""));
                        if (!Directory.Exists(editingPath))
                            Directory.CreateDirectory(editingPath);
                        System.IO.File.Copy(sourcePath, destPath, true);
                        // The record folder also gets an untouched copy, so pages that are never
                        // annotated are still exported.
                        System.IO.File.Copy(sourcePath, destPath2, true);
                        var page = new WhiteBoardPage();
                        page.Angle = 0;//设置角度
                        page.FileName = destPath;
                        // Sort is the position in the sorted list. A file that is skipped leaves a
                        // gap.
                        page.Sort = i;
                        page.Strokes = LoadStrokes(destPath);
                        WhiteBoard.Pages.Add(page);
                        ImgPagerViewModel.Instance.Insert2Pager(page.FileName, page.Sort);//初始时打开的图片未添加到缩略图部分
                    }
                }

                if (WhiteBoard.Pages.Count == 0)
                    return false;

                // The window is shown before the first page loads so that mainGrid has a laid-out
                // size for LoadPage's fit calculation.
                Show();

                this.CurrentIndex = 0;
            }
            catch (Exception e)
            {
                log.ErrorFormat("导入文件出错:{0}", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Callable from any thread. The z-index is raised so the message draws above the ink, and
        /// a timer lowers it after 2 s. System.Timers.Timer fires on a pool thread, so it goes back
        /// through the Dispatcher.
        /// </summary>
        public void ShowMsg(string msg)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Panel.SetZIndex(msgGrid, 99);
                lblMsg.Content = msg;

                DoubleAnimation doubleAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(1500)));
                msgGrid.BeginAnimation(OpacityProperty, doubleAnimation);

                DoubleAnimation doubleAnimation2 = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(2000)));
                msgGrid.BeginAnimation(OpacityProperty, doubleAnimation2);
                Timer timer = new Timer(2000);
                timer.Elapsed += (s, e) =>
                {
                    timer.Stop();
                    Dispatcher.Invoke(new Action(() =>
                    {
                        Panel.SetZIndex(msgGrid, 0);
                    }));
                };
                timer.Start();
            }));
        }

        public void RotatePage(int angle)
        {
            Angle = Angle + angle;
        }

        /// <summary>
        /// Passes every file in the folder as a list, so extensions are not filtered here.
        /// </summary>
        public bool ImportFolder(string folder, params string[] exts)
        {
            return ImportPages(string.Join(";", Directory.GetFiles(folder)));
        }

        /// <summary>
        /// Copies every file from the record folder. When a name already exists, "No" skips that
        /// file. On an exception, the files copied so far stay in place and false is returned.
        /// </summary>
        public bool ExportPages(string folder = null)
        {
            try
            {
                CurrentIndex = CurrentIndex;
                var files = Directory.GetFiles(classroomDir);
                for (int i = 0; i < files.Length; i++)
                {
                    var fileName = files[i];
                    var newPath = Path.Combine(folder, Path.GetFileName(fileName));
                    if (File.Exists(newPath))
                    {
                        if (System.Windows.Forms.MessageBox.Show("目标路径存在同名文件-" + newPath + "\n是否覆盖?", "", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                            continue;
                    }
                    File.Copy(fileName, newPath, true);
                    ExportProcess?.Invoke(newPath, i, files.Length);
                }

                ShowMsg("导出完成");
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// New pages go right after the current page. Later pages have their Sort moved up by the
        /// number inserted, then the list is reordered by Sort. Example: 5 pages, current index 1,
        /// two files give new Sorts 2 and 3, and old Sorts 2..4 become 4..6. This relies on Sort
        /// matching the list index and on ImageFiles being indexed like Pages.
        /// </summary>
        public void InsertPage(string fileNames)
        {
            var files = GetArgsFiles(fileNames);
            if (files == null)
            {
                return;
            }
            var length = files.Length;
            var newPages = new WhiteBoardPage[length];
            for (int i = 0; i < length; i++)
            {
                var sort = CurrentPage.Sort + i + 1;
                var fileName = files[i];
                newPages[i] = new WhiteBoardPage
                {
                    FileName = CopyFileToPath(fileName),
                    Sort = sort
                };
            }

            for (var i = CurrentIndex + 1; i < this.WhiteBoard.Pages.Count; i++)
            {
                this.WhiteBoard.Pages[i].Sort += length;
                ImgPagerViewModel.Instance.ImageFiles[i].Sort += length;
            }
            this.WhiteBoard.Pages.AddRange(newPages);
            this.WhiteBoard.Pages = this.WhiteBoard.Pages.OrderBy(p => p.Sort).ToList();
            Dispatcher.Invoke(new Action(() =>
            {
                foreach (var page in newPages)
                {
                    ImgPagerViewModel.Instance.Insert2Pager(page.FileName, page.Sort);
                }

                ImgPagerViewModel.Instance.SortPager();
            }));
            // Moves to the first inserted page. The index changes, so the page being left is
            // cached first.
            this.CurrentIndex += 1;
        }
        #endregion

        /// <summary>
        /// A folder is filtered by the extension list, compared in lower case. Any other string is
        /// split on ';', and one missing file shows a message and returns null. An empty folder
        /// yields an empty array, not null. Results are sorted by full path as strings, so "10.jpg"
        /// comes before "2.jpg".
        /// </summary>
        private string[] GetArgsFiles(string fileNames)
        {
            string[] files = null;
            if (Directory.Exists(fileNames))
            {
                var tempFiles = Directory.GetFiles(fileNames);
                files = tempFiles.Where(f => exts.Contains(Path.GetExtension(f).ToLower())).ToArray();
            }
            else
            {
                files = fileNames.Split(';');
                foreach (var file in files)
                {
                    if (!File.Exists(file))
                    {
                        System.Windows.Forms.MessageBox.Show("文件\"" + file + "\"不存在!");
                        return null;
                    }
                }
            }

            return files.OrderBy(d => d).ToArray();
        }

        /// <summary>
        /// The editing copy gets a free name and is never overwritten. The record copy uses that
        /// same name.
        /// </summary>
        private string CopyFileToPath(string fileName)
        {
            var newPath = Path.Combine(editingPath, Path.GetFileName(fileName));
            newPath = CheckFileName(newPath, 1);
            var newPath2 = Path.Combine(classroomDir, (Path.GetFileName(newPath) ?? ""));
            File.Copy(fileName, newPath);
            File.Copy(newPath, newPath2, true);
            return newPath;
        }

        /// <summary>
        /// Refuses to delete the only page. Otherwise it deletes the image, its ink file and its
        /// record copy, then removes the same index from the pages and the pager.
        /// </summary>
        public void DeletePage()
        {
            if (WhiteBoard?.Pages?.Count == 1)
            {
                ShowMsg("当前只有一页，不能删除");
                return;
            }
            inkContent.Strokes.Clear();
            File.Delete(CurrentPage.FileName);
            File.Delete(CurrentPage.FileName + ".isf");
            File.Delete(Path.Combine(classroomDir, (Path.GetFileName(CurrentPage.FileName) ?? "")));
            WhiteBoard?.Pages.RemoveAt(CurrentIndex);
            ImgPagerViewModel.Instance.ImageFiles.RemoveAt(CurrentIndex);
            // Self-assignment skips CachePage because the index is unchanged, so the removed page
            // is not written back. It loads whatever page now sits at this index, and clamps back
            // one place when the last page was deleted.
            CurrentIndex = CurrentIndex;
        }

        /// <summary>
        /// Empties editing and stops the listener. The finalizer also calls it.
        /// </summary>
        public void Dispose()
        {
            ClearSaved();
            listener?.Dispose();
            listener = null;
        }

        #region 私有方法
        /// <summary>
        /// Fits the image inside mainGrid and keeps its aspect ratio. For a 1920x1080 grid, a
        /// 4000x2000 image (ratio 2 &gt; 1.78) gets width 1920 and height 960. A 1000x1000 image
        /// gets 1080x1080. When the file is missing, nothing on screen changes.
        /// </summary>
        private void LoadPage(WhiteBoardPage wbPage)
        {
            log.DebugFormat("加载单页:{0}", wbPage.FileName);
            var isImgSizeChanged = false;
            // Reset before loading, so that loading a page's saved ink does not count as an edit.
            StrokesIsChanged = false;
            var src = InitBitmap(wbPage?.FileName);
            if (src != null)
            {
                if ((double)src.PixelWidth / src.PixelHeight > mainGrid.ActualWidth / mainGrid.ActualHeight)//图片的实际宽高比如果比容器宽高比大则按容器宽度显示
                {
                    inkContent.Height = src.PixelHeight * mainGrid.ActualWidth / src.PixelWidth;
                    inkContent.Width = mainGrid.ActualWidth;
                }
                else//反之 按容器高度显示
                {
                    inkContent.Height = mainGrid.ActualHeight;
                    inkContent.Width = src.PixelWidth * mainGrid.ActualHeight / src.PixelHeight;
                }

                if (imgWidth != src.PixelWidth || imgHeight != src.PixelHeight)
                {
                    //如果同一张图则不重新计算宽高,不然旋转会有问题
                    imgHeight = src.PixelHeight;
                    imgWidth = src.PixelWidth;
                    isImgSizeChanged = true;
                }
                imgBox.Source = src;

                inkContent.Strokes = LoadStrokes(wbPage.FileName) ?? new StrokeCollection();

                // RotateAngle reads ActualWidth/ActualHeight, so after a size change the angle is
                // applied once the canvas has been laid out at the new size.
                if (isImgSizeChanged)
                    this.inkContent.SizeChanged += (s, e) =>
                    {
                        Angle = wbPage.Angle;
                    };
                else
                {
                    Angle = wbPage.Angle;
                }
                OnPageChange();
                // The label is 1-based: index 0 of 3 pages shows "1/3".
                lblPageNum.Content = string.Format("{0}/{1}", _currentIndex + 1, WhiteBoard.Pages.Count);
                GC.Collect();
            }
        }
        #endregion

        #region 长连接监听云端控制信息
        private SSEHelper listener;

        /// <summary>
        /// Ignores messages for any other board id. targetPage is 1-based and jumps without calling
        /// ShowWindow. Only forward/backward bring the window up.
        /// </summary>
        private void OnNavigate(NavigatePresenter np)
        {
            log.DebugFormat("接收遥控信息:{0}", np.direction);
            if (np.id != "device-presenter-" + WhiteBoard.Name)
                return;

            if (np != null)
            {
                if (np.targetPage != null)
                {
                    CurrentIndex = Convert.ToInt32(np.targetPage) - 1;
                    return;
                }
            }

            if (np?.direction == "forward")
                CurrentIndex = CurrentIndex + 1;
            else if (np?.direction == "backward")
                CurrentIndex = CurrentIndex - 1;

            ShowWindow();
        }

        private void SSEListenStart()
        {
            listener = new SSEHelper("http://localhost:7017/messages/device-presenter-" + WhiteBoard.Name);
            listener.OnEventReceived += Listener_OnEventReceived;
            listener.Start();
        }

        /// <summary>
        /// currentPage is 1-based, matching targetPage in OnNavigate.
        /// </summary>
        private void OnPageChange()
        {
            PostMsg(JsonConvert.SerializeObject(new Presenter
            {
                changed = "page",
                currentPage = CurrentIndex + 1,
                pageCount = WhiteBoard.Pages.Count,
                id = "device-presenter-" + WhiteBoard.Name
            }));
        }

        /// <summary>
        /// Posts only while presenter mode is on. A null response turns it off until the next event
        /// arrives.
        /// </summary>
        private void PostMsg(string jsonStr)
        {
            if (isMT)
            {
                if (SSEHelper.PostHttpResponse("http://localhost:7017/presenter", jsonStr, null, Encoding.Default) == null)
                    isMT = false;
            }
        }

        /// <summary>
        /// The first event received turns presenter mode on and announces the current page. The
        /// type is matched in lower case.
        /// </summary>
        private void Listener_OnEventReceived(ServerSentEvent obj)
        {
            if (!isMT)
            {
                isMT = true;
                OnPageChange();
            }
            dynamic data = JsonConvert.DeserializeObject(obj.Data);
            string type = data?.type?.ToString().ToLower();
            switch (type)
            {
                case "hellopresenter":
                    ShowMsg("连接成功!");
                    CurrentIndex = CurrentIndex;
                    break;
                case "navigatepresenter":
                    var np = JsonConvert.DeserializeObject<NavigatePresenter>(obj.Data);
                    OnNavigate(np);
                    break;
            }
        }
        #endregion

        #region
        /// <summary>
        /// The whole file is read into memory and the reader is closed. The bitmap holds no file
        /// handle, so the file can later be deleted or overwritten.
        /// </summary>
        BitmapImage InitBitmap(string fileName)
        {
            if (File.Exists(fileName))
            {
                var fileStream = File.Open(fileName, FileMode.Open);
                var br = new BinaryReader(fileStream);
                var fi = new FileInfo(fileName);
                var bytes = br.ReadBytes((int)fi.Length);
                br.Close();
                var src = new BitmapImage();
                src.BeginInit();
                src.StreamSource = new MemoryStream(bytes);
                src.EndInit();

                return src;
            }

            return null;
        }

        private void SetWinMax()
        {
            Top = 0;
            Left = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            SetTopMost();
            this.Focus();
        }
        public void SetTopMost()
        {
            try
            {
                this.Dispatcher.BeginInvoke((Action)delegate
                {
                    IntPtr handle = (new System.Windows.Interop.WindowInteropHelper(this)).Handle;
                    SetWindowPos(handle, -1, 0, 0, 0, 0, 0x0001 | 0x0004);
                });

            }
            catch (Exception)
            { }

        }
        /// <summary>
        /// For an odd quarter turn, the canvas is scaled so that its width fits the grid height. A
        /// 1920-wide canvas in a 1080-high grid gets scale 0.5625. Even turns keep scale 1.
        /// Rotation and scale both use the canvas centre.
        /// </summary>
        private void RotateAngle()
        {
            double scale = 1;
            if (Angle % 2 == 1)
            {
                scale = mainGrid.ActualHeight / inkContent.Width;
            }
            else
            {
                scale = 1 / scale;
            }

            TransformGroup myTransformGroup = new TransformGroup();
            RotateTransform rotateTransform = new RotateTransform(90 * Angle, inkContent.ActualWidth / 2, inkContent.ActualHeight / 2);
            myTransformGroup.Children.Add(rotateTransform);
            ScaleTransform scaleTransform = new ScaleTransform(scale, scale, inkContent.ActualWidth / 2, inkContent.ActualHeight / 2);
            myTransformGroup.Children.Add(scaleTransform);
            inkContent.RenderTransform = myTransformGroup;
        }
        #endregion

        #region 切换页
        /// <summary>
        /// A page with strokes or a rotation is rendered only if it was edited since loading. Then
        /// the ink is saved as .isf, a composite image goes into classroomDir under the same file
        /// name, and the thumbnail at this Sort is refreshed. Otherwise the ink file is removed,
        /// and the record copy is the plain image or is deleted when the image is gone.
        /// </summary>
        private void CachePage()
        {
            var newPath = Path.Combine(classroomDir, Path.GetFileName(CurrentPage.FileName)) ?? "";
            if ((inkContent.Strokes?.Count > 0) || CurrentPage.Angle != 0)
            {
                if (StrokesIsChanged)
                {
                    CurrentPage.Strokes = this.inkContent.Strokes;
                    SaveStrokes(CurrentPage);
                    GetResultImage(newPath);
                    ImgPagerViewModel.Instance.UpdatePagerWitchStrokesByIndex(CurrentPage.Sort, newPath);
                }
            }
            else
            {
                File.Delete(CurrentPage.FileName + ".isf");
                if (!File.Exists(CurrentPage.FileName))
                    File.Delete(newPath);
                else
                    File.Copy(CurrentPage.FileName, newPath, true);
            }
        }

        /// <summary>
        /// 清理缓存目录
        /// </summary>
        private void ClearSaved()
        {
            try
            {
                if (!Directory.Exists(editingPath))
                {
                    Directory.CreateDirectory(editingPath);
                    return;
                }

                var files = Directory.GetFiles(editingPath);
                foreach (var f in files)
                    File.Delete(f);
            }
            catch (Exception e)
            {
                log.ErrorFormat("清空缓存目录失败{0}", e);
            }
        }

        /// <summary>
        /// The ink is written to FileName + ".isf", the same path LoadStrokes reads.
        /// </summary>
        private void SaveStrokes(WhiteBoardPage page)
        {
            var path = page.FileName + ".isf";
            using (var s = new FileStream(path, FileMode.OpenOrCreate))
            {
                page.Strokes.Save(s);
                s.Close();
            }
        }

        /// <summary>
        /// Returns an empty collection, never null, when the file is missing or unreadable.
        /// </summary>
        private StrokeCollection LoadStrokes(string fileName)
        {
            var strokes = new StrokeCollection();
            fileName += ".isf";
            try
            {
                if (File.Exists(fileName))
                {
                    using (var s = new FileStream(fileName, FileMode.Open))
                    {
                        log.DebugFormat("加载笔迹文件:{0}", fileName);
                        strokes = new StrokeCollection(s);
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("加载笔迹文件出错:{0}", e.Message);
            }
            return strokes;
        }

        /// <summary>
        /// 保存画完后的图片
        /// 将InkCanvas中的内容保存为Image  
        /// </summary>
        private void GetResultImage(string fileName)
        {
            //按照原图大小
            var insWidth = imgWidth;
            var inHeight = imgHeight;
            //按旋转角度重新计算大小
            if (Angle % 2 == 1)
            {
                inHeight = imgWidth;
                insWidth = imgHeight;
            }

            Rect rect = new Rect(new Point(), new Size(insWidth, inHeight));//这里是源图（这里没有拉伸的话，源图大小跟显示图片大小是一样的）  

            Rect r1 = new Rect
            {
                X = rect.X,//这里是起始点坐标X（从0开始）  
                Y = rect.Y,//这里是起始点坐标Y（从0开始）  
                Width = rect.Width,//需要截取图片的宽高  
                Height = rect.Height
            };

            RectangleGeometry rg = new RectangleGeometry
            {
                Rect = r1
            };

            RenderTargetBitmap renderBitMap = CopyUIElementToClipboard(this.inkContent, r1);
            FileStream saveStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            BitmapEncoder encoder = GenerateEncoder(Path.GetExtension(fileName));
            encoder.Frames.Add(BitmapFrame.Create(renderBitMap));
            encoder.Save(saveStream);
            saveStream?.Close();

            this.inkContent.Clip = null;
        }

        /// <summary>
        /// 将UIElement中的内容按指定大小保存为图片
        /// </summary>
        /// <param name="ui">要保存的控件</param>
        /// <returns></returns>
        public RenderTargetBitmap CopyUIElementToClipboard(FrameworkElement ui, Rect rect)
        {
            double width = rect.Width;
            double height = rect.Height;

            RenderTargetBitmap bmp = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Default);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(ui);
                //在DrawingContext当前所有呈现指令中指定绘制矩形  
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
            }
            bmp.Render(dv);

            return bmp;
        }

        private string RepleaceExts(string fileName, string exts)
        {
            return fileName.Replace(Path.GetExtension(fileName), exts);
        }
        /// <summary>
        /// Picks the encoder from the extension. Any unknown extension gets JPEG.
        /// </summary>
        private BitmapEncoder GenerateEncoder(string fileExt)
        {
            switch (fileExt.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    {
                        return new JpegBitmapEncoder();
                    }
                case ".png":
                    {
                        return new PngBitmapEncoder();
                    }
                case ".bmp":
                    {
                        return new BmpBitmapEncoder();
                    }
                case ".gif":
                    {
                        return new GifBitmapEncoder();
                    }
                case ".tiff":
                    {
                        return new TiffBitmapEncoder();
                    }
            }
            return new JpegBitmapEncoder();
        }
        /// <summary>
        /// Finds a free name by numbering. If "newPage.bmp" exists, it tries "newPage_1.bmp", then
        /// "newPage_2.bmp", and so on. Only the part before the first '_' is kept, so "a_b.png"
        /// becomes "a_1.png".
        /// </summary>
        string CheckFileName(string fileName, int i = 1)
        {
            if (!File.Exists(fileName))
                return fileName;
            else
            {
                var newFileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName).Split('_')[0] + "_" + i + Path.GetExtension(fileName));
                i = i + 1;
                return CheckFileName(newFileName, i);
            }
        }
        #endregion

        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

        private void ExtendAeroGlass(Window window)
        {
            try
            {
                IntPtr mainWindowPtr = new System.Windows.Interop.WindowInteropHelper(window).Handle;
                System.Windows.Interop.HwndSource mainWindowSrc = System.Windows.Interop.HwndSource.FromHwnd(mainWindowPtr);
                mainWindowSrc.CompositionTarget.BackgroundColor = Colors.Transparent;

                MARGINS margins;
                margins.cxLeftWidth = -1;
                margins.cxRightWidth = -1;
                margins.cyTopHeight = -1;
                margins.cyBottomHeight = -1;

                int result = DwmExtendFrameIntoClientArea(mainWindowSrc.Handle, ref margins);
                if (result < 0)
                {
                    MessageBox.Show("DwmExtendFrameIntoClientArea Failed");
                }
            }
            catch (DllNotFoundException)
            {
                Application.Current.MainWindow.Background = System.Windows.Media.Brushes.White;
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        #region 绘制路径

        private void image_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            e.ManipulationContainer = inkContent;
            e.Mode = ManipulationModes.All;
        }

        /// <summary>
        /// Requires a MatrixTransform as RenderTransform, otherwise the cast throws. Scale and
        /// rotation are about the element's transformed centre, then translation is applied.
        /// </summary>
        private void image_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            var element = (FrameworkElement)e.Source;
            var m = ((MatrixTransform)element.RenderTransform).Matrix;
            var deltaManipulation = e.DeltaManipulation;
            var center = new Point(element.ActualWidth / 2, element.ActualHeight / 2);
            center = m.Transform(center);
            m.ScaleAt(deltaManipulation.Scale.X, deltaManipulation.Scale.Y, center.X, center.Y);
            m.RotateAt(e.DeltaManipulation.Rotation, center.X, center.Y);
            m.Translate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
            ((MatrixTransform)element.RenderTransform).Matrix = m;
        }

        private void PathCreateEllipse(System.Windows.Point startpoint, System.Windows.Point endpoint)
        {
        }

        private void PathCreateLine(System.Windows.Point startpoint, System.Windows.Point endpoint)
        {
        }
        #endregion

        #region 设置页数
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DeletePage();
        }

        /// <summary>
        /// The blank page is cached in the temp folder for each skin. It is drawn once,
        /// window-sized and filled with the skin's "mainBg", then reused.
        /// </summary>
        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            var path = Path.Combine(Path.GetTempPath(), "teldaria", ImgPagerViewModel.skin, "Whitescreen");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            var fileName = Path.Combine(path, "newPage.bmp");
            if (File.Exists(fileName))
            {
                InsertPage(fileName);
                return;
            }
            var drawingVisual = new DrawingVisual();
            using (var dv = drawingVisual.RenderOpen())
            {
                var color = Resources["mainBg"] as SolidColorBrush;
                dv.DrawRectangle(color, null, new System.Windows.Rect(0, 0, this.Width, this.Height));
            }
            RenderTargetBitmap bmp = new RenderTargetBitmap(Convert.ToInt32(this.Width), Convert.ToInt32(this.Height), 96, 96, PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);
            var saveStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            var encoder = GenerateEncoder(Path.GetExtension(fileName));
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(saveStream);
            saveStream?.Close();

            InsertPage(fileName);
        }
        #endregion

        private void button_Click(object sender, RoutedEventArgs e)
        {
            mainGrid.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Every page change goes through this setter. It runs on the UI thread through
        /// Dispatcher.Invoke, so the presenter listener and the timers may call it. The outgoing
        /// page is cached only when the index really changes. Out-of-range values are clamped with
        /// a message: with 5 pages, 7 becomes 4 ("最后一页了") and -1 becomes 0. The page is always
        /// reloaded and the pager selection is synced.
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    var sw = new Stopwatch();
                    sw.Start();
                    if (_currentIndex != value)
                    {
                        CachePage();
                    }
                    if (value > WhiteBoard.Pages.Count - 1)
                    {
                        ShowMsg("最后一页了");
                        _currentIndex = WhiteBoard.Pages.Count - 1;
                    }
                    else if (value < 0)
                    {
                        ShowMsg("第一页了");
                        _currentIndex = 0;
                    }
                    else
                    {
                        _currentIndex = value;
                    }
                    LoadPage(CurrentPage);
                    sw.Stop();
                    lblTime.Content = sw.Elapsed.ToString("c");
                    ImgPagerCtrl.SelectItem(_currentIndex);
                }));
            }
        }

        private WhiteBoardPage CurrentPage
        {
            get
            {
                // Throws when the index is outside the list, for example when there are no pages.
                return WhiteBoard?.Pages[_currentIndex];
            }
        }

        /// <summary>
        /// Saves the current page, then empties editing. The record folder is kept.
        /// </summary>
        private void BoardWindow_Closing(object sender, CancelEventArgs e)
        {
            CachePage();
            ClearSaved();
        }

        #region 三角形路径生成器
        private System.Windows.Shapes.Path PathCreateTriangle(System.Windows.Point startpoint, System.Windows.Point endpoint)
        {
            inkContent.Children.Clear();
            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
            return path;
        }
        #endregion

        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            if (inkContent.EditingMode == InkCanvasEditingMode.Ink)
            {
                // A second click while already in ink mode toggles the pen settings, placed 30
                // above the toolbar plus their own height.
                SetPen.Visibility = SetPen.Visibility == System.Windows.Visibility.Hidden ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                if (SetPen.Visibility == Visibility.Visible)
                {
                    SetPen.Margin = new Thickness(ToolBottomBar.Margin.Left, ToolBottomBar.Margin.Top, ToolBottomBar.Margin.Right, ToolBottomBar.Margin.Bottom + SetPen.ActualHeight + 30);
                }
            }
            inkContent.EditingMode = InkCanvasEditingMode.Ink;
            setEraser.Visibility = Visibility.Hidden;
        }

        private void UcColorButton_OnChecked(RadioButton obj)
        {
            DefaultColor = ((obj.Background as SolidColorBrush).Color);
            SetPen.Visibility = Visibility.Hidden;
        }

        public Color DefaultColor
        {
            get { return _defaultColor; }
            set
            {
                inkContent.DefaultDrawingAttributes.Color = value;
                _defaultColor = value;
            }
        }

        public double DefaultSize
        {
            get { return _defaultSize; }
            set
            {
                inkContent.DefaultDrawingAttributes.Width = inkContent.DefaultDrawingAttributes.Height = value;
                _defaultSize = value;
            }
        }

        private void BrushWidth_OnChecked(RadioButton obj)
        {
            DefaultSize = obj.FontSize;
            SetPen.Visibility = Visibility.Hidden;
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            inkContent.EditingMode = InkCanvasEditingMode.EraseByPoint;
            setEraser.Visibility = setEraser.Visibility == System.Windows.Visibility.Hidden ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            if (setEraser.Visibility == Visibility.Visible)
            {
                var scalePoint = btnEraser.PointToScreen(new Point(0, 0));
                setEraser.Margin = new Thickness(ToolBottomBar.Margin.Left, ToolBottomBar.Margin.Top, SystemParameters.WorkArea.Right - scalePoint.X - setEraser.ActualWidth / 2, ToolBottomBar.Margin.Bottom + SetPen.ActualHeight + 30);
            }
        }

        /// <summary>
        /// Clears every stroke on the page. The radio is unchecked again so it works like a button.
        /// </summary>
        private void rdoClear_Click(object sender, RoutedEventArgs e)
        {
            inkContent.Strokes.Clear();
            rdoClear.IsChecked = false;
            setEraser.Visibility = Visibility.Hidden;
            if (inkContent.EditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                rdoEraser.IsChecked = true;
            }
        }

        private void rdoEraser_Checked(object sender, RoutedEventArgs e)
        {
            inkContent.EditingMode = InkCanvasEditingMode.EraseByPoint;
            setEraser.Visibility = Visibility.Hidden;
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Pointer mode also minimizes, which posts an empty presenter id.
        /// </summary>
        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            inkContent.EditingMode = InkCanvasEditingMode.None;
            WindowState = WindowState.Minimized;
        }

        #region 字段属性
        /// <summary>
        /// Created lazily, so the getter never returns null.
        /// </summary>
        public WhiteBoardModel WhiteBoard
        {
            get
            {
                if (_whiteBoard == null)
                {
                    _whiteBoard = new WhiteBoardModel();
                }
                return _whiteBoard;
            }
            set
            {
                _whiteBoard = value;
            }
        }
        /// <summary>
        /// Counts quarter turns. The % 4 keeps values in -3..3, and a negative sum keeps its sign.
        /// Every set re-applies the transform.
        /// </summary>
        public int Angle
        {
            get { return _angle; }
            set
            {
                _angle = value % 4;
                RotateAngle();
            }
        }
        #endregion

        public void ShowWindow()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Show();
                SetWinMax();
                this.WindowState = WindowState.Normal;
            }));
        }

        private void SetPen_LostFocus(object sender, RoutedEventArgs e)
        {
            SetPen.Visibility = Visibility.Hidden;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void ImgPagerCtrl_PageChanged(int index, object sender)
        {
            CurrentIndex = index;
        }

        private void InkContent_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            PageGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Any state change re-selects the pen and re-runs its click handler with null arguments.
        /// </summary>
        private void BoardWindow_StateChanged(object sender, EventArgs e)
        {
            #region 设置板书画笔工具条样式
            var tmp = SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height + 15;
            ToolBottomBar.Margin = new Thickness(0, 0, 120, tmp);

            if (btnPen.IsChecked != null)
            {
                if (btnPen.IsChecked != true)
                {
                    btnPen.IsChecked = true;
                    btnPen_Click(null, null);
                }
            }

            #endregion
        }

        private void LblPageNum_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (PageGrid.Visibility == Visibility.Collapsed)
            {
                PageGrid.Visibility = Visibility.Visible;
            }
            else
            {
                PageGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// All four margins at -1 extend the frame over the whole client area.
        /// </summary>
        public struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        };

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("确定要关闭手写板？", "", MessageBoxButton.OKCancel);
            if (result != System.Windows.MessageBoxResult.OK)
                return;
            BoardWindow.Close();
        }

        private void ClearOnec_Click(object sender, RoutedEventArgs e)
        {
            inkContent.Strokes.Clear();
            inkContent.Children.Clear();
        }

        private void SaveDrwsing_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择文件路径";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string file = dialog.SelectedPath;
                ExportPages(file);
            }
        }
        private void CancelOnec_Click(object sender, RoutedEventArgs e)
        {
            var strokes = inkContent.Strokes;
            if (strokes.Count > 0)
                strokes.Remove(strokes[strokes.Count - 1]);
        }
        private void MaxWindow_Click(object sender, RoutedEventArgs e)
        {
            BoardWindow.SizeToContent = System.Windows.SizeToContent.Manual;
            BoardWindow.WindowState = System.Windows.WindowState.Minimized;
        }

        private void CancelImg_Click(object sender, RoutedEventArgs e)
        {
            if (inkContent.Children.Count > 0)
                inkContent.Children.Remove(inkContent.Children[inkContent.Children.Count - 1]);
        }

        private void RotateWindow_Click(object sender, RoutedEventArgs e)
        {
            Angle++;
        }

        private void SelectedBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void PrePage_Click(object sender, RoutedEventArgs e)
        {
            PreviousPage();
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            NextPage();

        }

    }
}
