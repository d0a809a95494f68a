/*
 * Shows a set of image pages full screen with an ink canvas over them, so the user can draw, undo,
 * rotate, page through, import, insert, delete and export pages. Imported images are copied into
 * two folders: editingPath holds the working image plus a "<image>.isf" stroke sidecar, and
 * classroomDir holds the rendered result that export copies out. Every page switch goes through
 * the CurrentIndex setter, which first caches the page being left (saving strokes and rendering
 * the composite image) and then loads the new one, sizing the canvas to the image and re-applying
 * its rotation. Page position is reported as JSON through PostMsg, and server-sent events from a
 * local endpoint can move the pages remotely. editingPath and classroomDir must be set before
 * pages are imported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TeldaRia.App.WhiteBoard.Properties;
using TeldaRia.App.WhiteBoard.ViewModel;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using SystemParameters = System.Windows.SystemParameters;
using System.Windows.Interop;
using EventSource4Net;
using Newtonsoft.Json;
using TeldaRia.App.WhiteBoard.userControl;

namespace TeldaRia.App.WhiteBoard
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// 笔迹大小,默认值
        /// </summary>
        private double _defaultSize = 4;

        /// <summary>
        /// 笔迹颜色,默认值
        /// </summary>
        private System.Windows.Media.Color _defaultColor = Colors.Red;

        /// <summary>
        /// Used by ExtendAeroGlass; a negative return value is a failing HRESULT.
        /// </summary>
        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

        /// <summary>
        /// Used by SetTopMost to put the native window into the topmost band.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        private WhiteBoardModel _whiteBoard;

        /// <summary>
        /// Lazily creates an empty model on first read, so the getter never returns null; assigning
        /// null just makes the next read start over with a fresh, empty model.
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
            set { _whiteBoard = value; }
        }
        // 图片的宽高度
        private double imgHeight;
        /// <summary>
        /// Pixel size of the last loaded bitmap; LoadPage compares against it to detect a new image
        /// size, and GetResultImage uses it as the output size.
        /// </summary>
        private double imgWidth;
        private string _userDir;
        /// <summary>
        /// Folder of working copies of page images and their .isf stroke files; ClearSaved empties
        /// it.
        /// </summary>
        private string editingPath;
        /// <summary>
        /// Folder of per-page result images; CachePage writes here and ExportPages copies
        /// everything in it.
        /// </summary>
        private string classroomDir;
        /// <summary>
        /// 当前页
        /// </summary>
        private WhiteBoardPage CurrentPage => WhiteBoard?.Pages[_currentIndex];
        /// <summary>
        /// 当前页索引
        /// </summary>
        private int _currentIndex = 0;
        /// <summary>
        /// Assigning the value it already holds (CurrentIndex = CurrentIndex) reloads the page from
        /// disk without caching it first; several callers rely on this.
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                this.Dispatcher.Invoke(() =>
                {
                    Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    //不能缓存自己
                    if (_currentIndex != value)
                    {
                        // Saves strokes and the rendered image of the page being left; a change of
                        // index is needed so a reload never writes the old canvas back over
                        // itself.
                        CachePage();
                    }
                    // Out-of-range values are clamped and reported: with 3 pages, setting 5 shows
                    // the last-page message and lands on index 2, and setting -1 lands on 0.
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
                    //加载某一页
                    LoadPage(CurrentPage);

                    sw.Stop();
                    
                    // Shows how long caching and loading took, in the constant "c" format such as
                    // 00:00:00.1234567.
                    lblTime.Content = sw.Elapsed.ToString("c");
                    ImgPagerCtrl.SelectItem(_currentIndex);
                });
            }
        }
        private int _angle = 0;
        /// <summary>
        /// Counts quarter turns; the setter keeps value % 4, so 3 + 1 becomes 0, and every
        /// assignment re-applies the canvas transform.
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

        /// <summary>
        /// Writes the value to both width and height of the ink drawing attributes, so new strokes
        /// use a round tip of that diameter.
        /// </summary>
        public double DefaultSize
        {
            get { return _defaultSize; }
            set
            {
                inkContent.DefaultDrawingAttributes.Width = inkContent.DefaultDrawingAttributes.Height = value;
                _defaultSize = value;
            }
        }
        public System.Windows.Media.Color DefaultColor
        {
            get { return _defaultColor; }
            set
            {
                inkContent.DefaultDrawingAttributes.Color = value;
                _defaultColor = value;
            }
        }
        private log4net.ILog log = log4net.LogManager.GetLogger(typeof(MainWindow));
        #region 析构区
        //析构函数
        ~MainWindow()
        {
            WhiteBoard = null;
            exts = null;
            Dispose();
        }
        #endregion
        #region WinUI
        /// <summary>
        /// On restore the remote side gets the current page again; on minimize a Presenter with an
        /// empty id is posted instead.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState != WindowState.Minimized)
            {
                OnPageChange();
                //通用版隐藏后置顶失效，因此加上这行
                this.Focus();
            }
            else
            {
                PostMsg(JsonConvert.SerializeObject(new Presenter { id = "" }));
            }
        }
        #endregion
        /// <summary>
        /// Dirty flag for the current page; LoadPage clears it and CachePage only re-saves strokes
        /// and re-renders when it is set.
        /// </summary>
        private bool StrokesIsChanged = false;
        private void Strokes_Changed(object sender, EventArgs e)
        {
            StrokesIsChanged = true;
        }
        #region 磨砂UI设定
        /// <summary>
        /// Margins of -1 extend the DWM frame over the whole client area; together with the
        /// transparent composition background this lets the desktop show through.
        /// </summary>
        private void ExtendAeroGlass(Window window)
        {
            try
            {
                var windowInteropHelper = new WindowInteropHelper(window);
                IntPtr windowHandle = windowInteropHelper.Handle;
                var windowHandleSource = HwndSource.FromHwnd(windowHandle);
                windowHandleSource.CompositionTarget.BackgroundColor = Colors.Transparent;

                var marginInset = new MARGINS { cxLeftWidth = -1, cxRightWidth = -1, cyTopHeight = -1, cyBottomHeight = -1 };
                int hrExtend = DwmExtendFrameIntoClientArea(windowHandleSource.Handle, ref marginInset);
                if (hrExtend < 0)
                {
                    System.Windows.MessageBox.Show("DwmExtendFrameIntoClientArea Failed");
                }
            }
            catch (DllNotFoundException)
            {
                // Without the DWM library the application's main window falls back to a plain
                // white background.
                Application.Current.MainWindow.Background = Brushes.White;
            }
        }
        public struct MARGINS
        {
            public int cxLeftWidth;     //左边界
            public int cxRightWidth;    //右
            public int cyTopHeight;    //顶端
            public int cyBottomHeight;      //底端
        }
        #endregion
        #region 绘制区
        private void PathCreateEllipse(Point startpoint, Point endpoint)
        {

        }//创建椭圆
        private void PathCreateLine(Point startpoint, Point endpoint)
        {

        }//创建直线
        #endregion
        #region 界面按钮区
        //关闭白板
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            switch (MessageBox.Show("确定要关闭手写板？", "", MessageBoxButton.OKCancel))
            {
                case MessageBoxResult.OK:
                    BoardWindow.Close();
                    break;
                case MessageBoxResult.Cancel:
                    break;
            }
        }
        //清空笔迹
        private void ClearOnec_Click(object sender, RoutedEventArgs e)
        {
            // Strokes and child elements are cleared together; with no strokes and no rotation,
            // CachePage later deletes the .isf file and restores the unmarked image as the result.
            inkContent.Strokes.Clear();
            inkContent.Children.Clear();
            StrokesIsChanged = true;
        }
        //导出到选择的文件夹
        private void SaveDrwsing_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms folder picker; cancelling leaves everything untouched.
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择文件路径";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string folder = dialog.SelectedPath;
                ExportPages(folder);
            }
        }
        //撤销最后一笔
        private void CancelOnec_Click(object sender, RoutedEventArgs e)
        {
            StrokeCollection strokes = inkContent.Strokes;
            if (strokes.Count > 0)
            {
                // Removes the most recently added stroke; an empty collection is left as is.
                strokes.Remove(strokes[strokes.Count - 1]);
                StrokesIsChanged = true;
            }
        }
        //最小化
        private void MaxWindow_Click(object sender, RoutedEventArgs e)
        {
            // Turns off content sizing before minimizing the window.
            BoardWindow.SizeToContent = SizeToContent.Manual;
            BoardWindow.WindowState = WindowState.Minimized;
        }
        //撤销最后一个图形
        private void CancelImg_Click(object sender, RoutedEventArgs e)
        {
            if (inkContent.Children.Count > 0)
            {
                // Removes only the last child element such as a shape; ink strokes are a separate
                // collection and are not touched.
                inkContent.Children.Remove(inkContent.Children[inkContent.Children.Count - 1]);
            }
        }
        //旋转
        private void RotateWindow_Click(object sender, RoutedEventArgs e)
        {
            // One quarter turn per click; a positive WPF rotation turns clockwise.
            RotatePage(1);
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
        //删除
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DeletePage();
        }
        //隐藏
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Hides the whole content grid; nothing in this handler shows it again.
            mainGrid.Visibility = Visibility.Collapsed;
        }
        private void BoardWindow_Closing(object sender, CancelEventArgs e)
        {
            // Saves the current page into classroomDir before the working copies in editingPath
            // are deleted.
            CachePage();
            ClearSaved();
        }

        //创建三角形
        private System.Windows.Shapes.Path PathCreateTriangle(System.Windows.Point startpoint, Point endpoint)
        {
            // 清空原始画布 画一个新的path
            inkContent.Children.Clear();
            return new System.Windows.Shapes.Path();
        }
        #endregion
        #region 上下页
        /// <summary>
        /// Raised after each exported file with the destination path, its index and the total file
        /// count.
        /// </summary>
        public event Action<string, int, int> ExportProcess;
        public event EventHandler OnWindowClosed;
        /// <summary>
        /// 上一页
        /// </summary>
        /// <returns>上一页索引</returns>
        public int PreviousPage()
        {
            // The setter clamps, so on the first page this stays at 0 and shows the first-page
            // message; the returned value is the clamped index.
            CurrentIndex--;
            return CurrentIndex;
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <returns>下一页索引</returns>
        public int NextPage()
        {
            CurrentIndex++;
            return CurrentIndex;
        }
        /// <summary>
        /// 跳转到指定页
        /// </summary>
        public void JumpPage(int pageIndex)
        {
            CurrentIndex = pageIndex;
        }
        #endregion
        #region 文件操作    
        /// <summary>
        /// 导入文件
        /// </summary>
        /// <param name="fileNames">文件列表或目录,使用分号分隔</param>
        /// <returns></returns>
        public bool ImportPages(string fileNames)
        {
            // Empties editingPath, then copies each listed file into both editingPath and
            // classroomDir (overwriting same names) and appends a page whose Sort is its position
            // in the sorted list. Listed files that no longer exist are skipped. The method
            // returns false if the model ends up with no pages or if anything throws (the
            // exception is logged); otherwise it shows the window and loads page 0.
            try
            {
                var fileArray = GetArgsFiles(fileNames);
                if (fileArray == null) return false;
                ClearSaved();
                for (int i = 0; i < fileArray.Length; i++)
                {
                    if (!System.IO.File.Exists(fileArray[i])) continue;
                    var cacheName = Path.Combine(editingPath, Path.GetFileName(fileArray[i]));
                    var savedPath = Path.Combine(classroomDir, Path.GetFileName(fileArray[i]));
                    if (!Directory.Exists(editingPath))
                        Directory.CreateDirectory(editingPath);
                    // Page file names are the bare source file names, so two sources with the same
                    // name in different folders end up as one file.
                    File.Copy(fileArray[i], cacheName, true);
                    File.Copy(fileArray[i], savedPath, true);
                    var bwp = new WhiteBoardPage()
                    {
                        Angle = 0,
                        FileName = cacheName,
                        Sort = i,
                        Strokes = LoadStrokes(cacheName)
                    };
                    WhiteBoard.Pages.Add(bwp);
                    ImgPagerViewModel.Instance.Insert2Pager(bwp.FileName, bwp.Sort);
                }
                if (WhiteBoard.Pages.Count == 0)
                {
                    //未查到支持的文件
                    return false;
                }
                else
                {
                    Show();
                    CurrentIndex = 0;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("导入文件出错:{0}", e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 消息队列-提示信息
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMsg(string msg)
        {
            //消息框提示
            this.Dispatcher.Invoke(() =>
            {
                //调整消息窗层级
                Panel.SetZIndex(msgGrid, 99);
                lblMsg.Content = msg;
                var
                    fadeIn = new DoubleAnimation(0, 1,
                        new Duration(TimeSpan.FromMilliseconds(1500))); //创建一个不透明度从0到1,时间为1.5秒的动画
                // The fade-out started right after takes over the opacity property, beginning at
                // full opacity.
                msgGrid.BeginAnimation(OpacityProperty, fadeIn); //创建不透明度依附线
                var
                    fadeOut = new DoubleAnimation(1, 0,
                        new Duration(TimeSpan.FromMilliseconds(2000))); //创建一个不透明度从1到0,时间为2秒的动画
                msgGrid.BeginAnimation(OpacityProperty, fadeOut); //创建不透明度依附线
                // System.Timers.Timer fires on a pool thread, so resetting the z-index is
                // marshalled back through the Dispatcher; the timer stops itself on its first
                // tick, making it one-shot after the 2-second fade.
                var timer = new System.Timers.Timer(2000);
                timer.Elapsed += (s, e) =>
                {
                    timer.Stop();
                    this.Dispatcher.Invoke(() =>
                    {
                        Panel.SetZIndex(msgGrid, 0);
                    });
                };
                timer.Start();
            });
      
        }
        /// <summary>
        /// 旋转指定页面
        /// </summary>
        public void RotatePage(int angle)
        {
            // The Angle setter wraps the sum modulo 4 and redraws; the guard keeps CurrentPage
            // from indexing past the page list.
            Angle += angle;
            if (_currentIndex < WhiteBoard.Pages.Count)
            {
                // The page keeps its angle, and the turn counts as a change so it is saved.
                CurrentPage.Angle = Angle;
                StrokesIsChanged = true;
            }
        }
        /// <summary>
        /// 导入文件夹
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="exts"></param>
        /// <returns></returns>
        public bool ImportFolder(string folder, params string[] exts)
        {
            // Falls back to the default image extension list when none are passed.
            var filter = exts != null && exts.Length > 0 ? exts : this.exts;
            // Extensions are compared case-insensitively and must include the leading dot, as in
            // ".PNG".
            var files = Directory.GetFiles(folder).Where(f => filter.Any(x => string.Equals(x, Path.GetExtension(f), StringComparison.OrdinalIgnoreCase))).ToArray();
            if (files.Length == 0) return false;
            // Hands the matches over as one semicolon-joined string, which GetArgsFiles splits and
            // sorts again.
            return ImportPages(string.Join(";", files));
        }
        /// <summary>
        /// 导出文件
        /// </summary>
        /// <param name="folder">文件夹匹配条件</param>
        /// <returns></returns>
        public bool ExportPages(string folder = null)
        {
            // Caches the current page, then reloads it through the self-assignment, and copies
            // every file in classroomDir into the folder. For each existing target the user
            // chooses Yes to overwrite or No to skip it. A null folder makes Path.Combine throw
            // ArgumentNullException, which, like any other exception, is shown in a message box
            // and gives false.
            try
            {
                // 保留当前图层图片
                CachePage();
                CurrentIndex = CurrentIndex;
                var srcs = Directory.GetFiles(classroomDir);
                for (int i = 0; i < srcs.Length; i++)
                {
                    var dist = Path.Combine(folder, Path.GetFileName(srcs[i]));
                    if (File.Exists(dist))
                    {
                        //文件已存在，不覆盖则跳过输出
                        if (System.Windows.Forms.MessageBox.Show($"目标路径存在同名文件-{dist}\n是否覆盖?", "",
                                System.Windows.Forms.MessageBoxButtons.YesNo,
                                System.Windows.Forms.MessageBoxIcon.Question) ==
                            System.Windows.Forms.DialogResult.No)
                        {
                            continue;
                        }
                    }
                    File.Copy(srcs[i], dist, true);
                    ExportProcess?.Invoke(dist, i, srcs.Length);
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
        /// 插入页
        /// </summary>
        /// <param name="fileNames"></param>
        public void InsertPage(string fileNames)
        {
            // New pages go right after the current one. Example: Sorts 0,1,2 with index 1 current
            // and two files inserted gives new Sorts 2 and 3, the old page with Sort 2 moves to 4,
            // and sorting yields 0,1,2,3,4.
            var fileArray = GetArgsFiles(fileNames);
            if (fileArray == null) return;

            var seqIncrement = fileArray.Length;
            var newPages = new WhiteBoardPage[seqIncrement];
            for (int i = 0; i < seqIncrement; i++)
            {
                var newSeq = CurrentPage.Sort + i + 1;
                newPages[i] = new WhiteBoardPage()
                {
                    FileName = CopyFileToPath(fileArray[i]),
                    Sort = newSeq

                };

            }

            // Shifts model pages and pager items by the same list index, so both lists must be in
            // the same order when this runs.
            for (int i = CurrentIndex + 1; i < this.WhiteBoard.Pages.Count; i++)
            {
                this.WhiteBoard.Pages[i].Sort += seqIncrement;
                ImgPagerViewModel.Instance.ImageFiles[i].Sort += seqIncrement;
            }
            this.WhiteBoard.Pages.AddRange(newPages);
            // Re-sorting puts the new pages directly after the current one, in their sorted file
            // order.
            this.WhiteBoard.Pages = this.WhiteBoard.Pages.OrderBy(p => p.Sort).ToList();
            this.Dispatcher.Invoke(() =>
            {
                foreach (var item in newPages)
                {
                    ImgPagerViewModel.Instance.Insert2Pager(item.FileName, item.Sort);
                }
                ImgPagerViewModel.Instance.SortPager();
            });
          
            // Moving forward caches the page being left and opens the first inserted page.
            CurrentIndex = CurrentIndex + 1;
        }
        /// <summary>
        /// 获取可导入的文件信息
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        private string[] GetArgsFiles(string fileNames)
        {
            string[] fileArray = null;
            if (System.IO.Directory.Exists(fileNames))
            {
                fileArray = System.IO.Directory.GetFiles(fileNames).Where(f => exts.Contains(Path.GetExtension(f).ToLower())).ToArray();
            }
            else
            {
                fileArray = fileNames.Split(';');
                foreach (var item in fileArray)
                {
                    if (!System.IO.File.Exists(item))
                    {
                        System.Windows.Forms.MessageBox.Show($"文件\"{item}\"不存在!");
                        return null;
                    }
                }
            }
            fileArray = fileArray.OrderBy(d => d).ToArray();
            return fileArray;
        }
        private string CopyFileToPath(string fileName)
        {
            // CheckFileName picks a free name in editingPath; the plain copy after it would throw
            // if the target already existed or the folder were missing.
            string cacheName = Path.Combine(editingPath, Path.GetFileName(fileName));
            cacheName = CheckFileName(cacheName);
            var savedPath = Path.Combine(classroomDir, Path.GetFileName(cacheName));
            File.Copy(fileName, cacheName);
            // The result copy in classroomDir uses the same unique name as the working copy, so
            // CachePage and DeletePage can find it by file name.
            File.Copy(cacheName, savedPath, true);
            return cacheName;
        }

        /// <summary>
        /// Lowercase with a leading dot; GetArgsFiles matches lowercased extensions against this
        /// list.
        /// </summary>
        private string[] exts = new string[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tiff" };
        /// <summary>
        /// 删除当前页
        /// </summary>
        public void DeletePage()
        {
            //至少保留一个可视页面
            if (this.WhiteBoard?.Pages?.Count == 1)
            {
                // Otherwise deletes the working image, its .isf file and its result copy, removes
                // the entry from the model and the pager at the same index, and reloads through
                // the self-assignment, which skips caching so the deleted page is not written
                // back. Example: with 3 pages, deleting index 2 leaves index 2 past the end, so
                // the setter shows the last-page message and clamps to 1.
                ShowMsg("当前只有一页，不能删除");
            }
            else
            {
                inkContent.Strokes.Clear();
                File.Delete(CurrentPage.FileName);
                File.Delete($"{CurrentPage.FileName}.isf");
                File.Delete(Path.Combine(classroomDir, Path.GetFileName(CurrentPage.FileName)));
                WhiteBoard?.Pages.RemoveAt(CurrentIndex);
                ImgPagerViewModel.Instance.ImageFiles.RemoveAt(CurrentIndex);
                CurrentIndex = CurrentIndex;
            }
        }
        public void Dispose()
        {
            // Empties the editing folder and disposes the listener; the null assignment keeps a
            // second call from disposing it again.
            ClearSaved();
            listener?.Dispose();
            listener = null;
        }
        #region SSE消息监听
        private void LoadPage(WhiteBoardPage wbPage)//加载页面
        {
            log.DebugFormat("加载单页:{0}", wbPage.FileName);
            bool isNewImg = false;
            StrokesIsChanged = false;
            // A missing or null file name gives no bitmap, and then nothing below runs: canvas,
            // strokes and labels stay as they were.
            BitmapImage bmp = InitBitmap(wbPage?.FileName);
            if (bmp != null)
            {

                // Fits the canvas inside mainGrid while keeping the image's aspect ratio. A
                // 4000x1000 image in a 1920x1080 grid is wider (4 > 1.78), so the canvas becomes
                // 1920x480; a 4000x3000 image (1.33) becomes 1440x1080.
                if (((double)bmp.PixelWidth / bmp.PixelHeight) > (mainGrid.ActualWidth / mainGrid.ActualHeight))
                {
                    inkContent.Height = bmp.PixelHeight * mainGrid.ActualWidth / bmp.PixelWidth;
                    inkContent.Width = mainGrid.ActualWidth;
                }
                else
                {
                    inkContent.Height = mainGrid.ActualHeight;
                    inkContent.Width = bmp.PixelWidth * mainGrid.ActualHeight / bmp.PixelHeight;
                }
                // A size change marks a new image, because RotateAngle reads the canvas's actual
                // size, which only updates after layout.
                if (imgWidth != bmp.PixelWidth || imgHeight != bmp.PixelHeight)
                {
                    imgHeight = bmp.PixelHeight;
                    imgWidth = bmp.PixelWidth;
                    isNewImg = true;
                }
                imgBox.Source = bmp;
                inkContent.Strokes = LoadStrokes(wbPage.FileName) ?? new StrokeCollection();
                if (isNewImg)
                {
                    //div落成需要时间
                    inkContent.SizeChanged += delegate { Angle = wbPage.Angle; };
                }
                else
                {
                    Angle = wbPage.Angle;
                }
                OnPageChange();
                // Page label is 1-based, e.g. "2/5".
                lblPageNum.Content = $"{ _currentIndex+1}/{WhiteBoard.Pages.Count}";
                

                GC.Collect();
            }
        }

        /// <summary>
        /// 遥控时触发
        /// </summary>
        /// <param name="np"></param>
        private void OnNavigate(NavigatePresenter np)
        {
            log.DebugFormat("接收遥控信息:{0}", np.direction);
            // Messages addressed to a different presenter id are ignored.
            if (np.id != $"device-presenter-{WhiteBoard.Name}") return;
            if (np != null && np.targetPage.HasValue)
            {
                //指定页
                CurrentIndex = Convert.ToInt32(np.targetPage) - 1;
            }
            else
            {
                //方向
                if (np?.direction == "forward")
                {
                    CurrentIndex++;
                }
                else if (np?.direction == "backward")
                {
                    CurrentIndex--;
                }
                // Only direction messages bring the window back to the front; directions other
                // than forward and backward move nothing.
                ShowWindow();
            }
        }


        #endregion
        #endregion
        #region 常用方法
        #region 窗口设定
        /// <summary>
        /// 全屏设定
        /// </summary>
        private void SetWinMax()
        {
            //--动态检测屏幕分辨率
            Topmost = true;
            // Covers the primary screen in device-independent units, as SystemParameters reports
            // them.
            this.Top = 0;
            this.Left = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            SetTopMost();
            //这一名核非常关键，必须要有，否则点击白板界面后仍焦点停留在PPT，在白板windows上右击菜单就可以把白板推到PPT后面
            this.Focus();
        }
        #endregion
        SSEHelper listener = null;
        private void SSEListenStart()
        {
            // Listens on the local message endpoint for this board's presenter id, the same id
            // that OnPageChange puts in its messages.
            listener = new SSEHelper($"http://localhost:7017/messages/device-presenter-{WhiteBoard.Name}");
            listener.OnEventReceived += Listener_OnEventReceived;
            listener.Start();
        }
        private void OnPageChange()
        {
            // Reports the 1-based current page, the page count and this board's id.
            PostMsg(JsonConvert.SerializeObject(new Presenter
            {

                changed = "page",
                currentPage = CurrentIndex + 1,
                pageCount = WhiteBoard.Pages.Count,
                id = $"device-presenter-{WhiteBoard.Name}"
            }));
        }
       
        /// <summary>
        /// Set on the first received event so the page state is reported once as soon as the stream
        /// is live.
        /// </summary>
        bool isMT = false;
       
        private void Listener_OnEventReceived(ServerSentEvent obj)
        {
            if (!isMT)
            {
                isMT = true;
                OnPageChange();
            }
            // The type field is compared in lowercase; "hellopresenter" shows a message and
            // reloads the current page, "navigatepresenter" is parsed again as a
            // NavigatePresenter, and other types do nothing further.
            dynamic jo = JsonConvert.DeserializeObject(obj.Data);
            switch ((string)(jo?.type?.ToString().ToLower()))
            {
                case "hellopresenter":
                    ShowMsg("连接成功!");
                    CurrentIndex = CurrentIndex;
                    break;
                case "navigatepresenter":
                    NavigatePresenter np = JsonConvert.DeserializeObject<NavigatePresenter>(obj.Data);
                    OnNavigate(np);
                    break;
            }
        }
        #region 文件操作
        /// <summary>
        /// 加载笔迹文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private StrokeCollection LoadStrokes(string fileName)
        {
            // Strokes come from "<image>.isf"; a missing sidecar or a read error (which is logged)
            // both give an empty collection, never null.
            StrokeCollection strokes = new StrokeCollection();
            //加载文件
            fileName = $"{fileName}.isf";
            try
            {
                if (File.Exists(fileName))
                {
                    using (FileStream sr = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        log.DebugFormat("加载笔迹文件:{0}", fileName);
                        strokes = new StrokeCollection(sr);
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
        /// 读取图片文件
        /// </summary>
        /// <param name="fileName"></param>
        private static BitmapImage InitBitmap(string fileName)
        {
            // The whole file is read into memory and the reader closed before decoding, so the
            // image file itself is not held open and can later be overwritten or deleted. A null
            // or missing name gives null.
            if (File.Exists(fileName))
            {
                var reader = new BinaryReader(System.IO.File.Open(fileName, FileMode.Open, FileAccess.Read));
                FileInfo fileInfo = new FileInfo(fileName);
                byte[] bytes = reader.ReadBytes((int)fileInfo.Length);
                reader.Close();
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = new MemoryStream(bytes);
                bmp.EndInit();
                return bmp;
            }
            return null;
        }
        #endregion
        #region 旋转
        /// <summary>
        /// 旋转画布
        /// </summary>
        private void RotateAngle()
        {
            //计算放大倍数
            double scale = 1;
            // On odd quarter turns the canvas width becomes vertical, so it is scaled to fit the
            // grid height: a 1440-wide canvas in a 1080-high grid gets 1080 / 1440 = 0.75. On even
            // turns scale stays 1 / 1 = 1.
            if (Angle % 2 == 1)
            {
                scale = mainGrid.ActualHeight / inkContent.Width;
            }
            else
            {
                scale = 1 / scale;
            }

            TransformGroup tfg = new TransformGroup();
            //旋转
            RotateTransform rt = new RotateTransform(90 * Angle, inkContent.ActualWidth / 2, inkContent.ActualHeight / 2);
            tfg.Children.Add(rt);
            //缩放
            ScaleTransform st = new ScaleTransform(scale, scale, inkContent.ActualWidth / 2, inkContent.ActualHeight / 2);
            tfg.Children.Add(st);
            inkContent.RenderTransform = tfg;
        }

        #endregion
        #region 数据操作
        #region 保存
        /// <summary>
        /// 缓存页面文件
        /// </summary>
        private void CachePage()
        {
           
            // The result file in classroomDir has the same name as the page's working image.
            var savedPath = $"{Path.Combine(classroomDir, Path.GetFileName(CurrentPage.FileName))}";
            //如果有笔迹或角度变动
            if (inkContent.Strokes?.Count > 0 || CurrentPage.Angle != 0)
            {
                // Only a dirty page is re-saved, re-rendered and has its pager thumbnail updated;
                // the thumbnail is addressed by the page's Sort.
                if (StrokesIsChanged)
                {
                    CurrentPage.Strokes = inkContent.Strokes;
                    SaveStrokes(CurrentPage);
                    GetResultImage(savedPath);
                    ImgPagerViewModel.Instance.UpdatePagerWitchStrokesByIndex(CurrentPage.Sort, savedPath);
                }
                
            }
            else
            {
                //无笔迹无旋转
                //删除当前笔迹文件
                File.Delete($"{CurrentPage.FileName}.isf");
                //支持没有修改过的图片，直接缓存图片。
                if (!File.Exists(CurrentPage.FileName))
                {
                    File.Delete(savedPath);
                    return;
                }
                File.Copy(CurrentPage.FileName, savedPath, true);
            }
           
        }
        /// <summary>
        /// 清空未保存的文件夹
        /// </summary>
        private void ClearSaved()
        {
            try
            {
                // A missing folder is created and nothing more is done; otherwise only files at
                // the top level are deleted, and failures are logged rather than thrown.
                if (!Directory.Exists(editingPath))
                {
                    Directory.CreateDirectory(editingPath);
                    return;
                }
                var files = Directory.GetFiles(editingPath);
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("清空缓存目录失败{0}", e);
            }
        }
        /// <summary>
        /// 保存笔迹
        /// </summary>
        /// <param name="page"></param>
        private void SaveStrokes(WhiteBoardPage page)
        {
            var tempPath = $"{page.FileName}.isf";
            // FileMode.Create truncates an existing sidecar, and the strokes are written in ISF
            // format.
            using (FileStream fs = new FileStream(tempPath, FileMode.Create))
            {
                page.Strokes.Save(fs);
                fs.Close();
            }
        }
        /// <summary>
        /// 绘制图片
        /// </summary>
        /// <param name="fileName"></param>
        private void GetResultImage(string fileName)
        {
            var imgWidth = this.imgWidth;
            var imgHeight = this.imgHeight;
            // The output keeps the source image's pixel size, with width and height swapped on odd
            // quarter turns: 4000x3000 turned once is saved as 3000x4000.
            if (Angle % 2 == 1)
            {
                imgHeight = this.imgWidth;
                imgWidth = this.imgHeight;
            }
            //确定保存大小
            var pageRect = new Rect(new System.Windows.Point(), new System.Windows.Size(imgWidth, imgHeight));
            var inkRect = new Rect()
            {
                X = pageRect.X,
                Y = pageRect.Y,
                Width = pageRect.Width,
                Height = pageRect.Height
            };
            //合成独立图片
            var bmp = CopyUIElementToClipboard(inkContent, inkRect);
            // The encoder follows the target's extension, so the result keeps the format of the
            // imported image.
            var fileExt = Path.GetExtension(fileName);
            //保存处理过的图片
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            BitmapEncoder encoder = GenerateEncoder(fileExt);
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(fs);
            fs.Close();
            inkContent.Clip = null;
            Debug.WriteLine($"保存成功!{fileName}");
        }
        /// <summary>
        /// 将Element转为Image
        /// </summary>
        /// <param name="ui"></param>
        public RenderTargetBitmap CopyUIElementToClipboard(FrameworkElement ui, Rect rect)
        {

            // Sizes are truncated to whole pixels, and at 96 DPI one pixel equals one
            // device-independent unit. The element is painted through a VisualBrush, whose default
            // Fill stretch scales it to exactly this rectangle, and the bitmap is returned without
            // being put on any clipboard.
            var widths = rect.Width;
            var heights = rect.Height;
            var
                renderer = new RenderTargetBitmap((int)widths, (int)heights, 96, 96,
                    System.Windows.Media.PixelFormats.Default);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                var vb = new VisualBrush(ui);
                ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new System.Windows.Size(widths, heights)));
            }

            renderer.Render(dv);
            return renderer;
        }
        /// <summary>
        /// 替换文件拓展名
        /// </summary>
        /// <returns></returns>
        private string RepleaceExts(string fileName, string exts)
        {
            // String.Replace changes every occurrence of the extension text, not only the one at
            // the end; a name without an extension gives an empty search string, which makes
            // Replace throw ArgumentException.
            return fileName.Replace(Path.GetExtension(fileName), exts);
        }
        /// <summary>
        /// 生成编码器
        /// </summary>
        /// <param name="fileExt"></param>
        /// <returns></returns>
        private BitmapEncoder GenerateEncoder(string fileExt)
        {
            // Matching ignores case; any other extension, ".tif" included, falls back to JPEG.
            switch (fileExt.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    return new JpegBitmapEncoder();
                case ".png":
                    return new PngBitmapEncoder();
                case ".bmp":
                    return new BmpBitmapEncoder();
                case ".gif":
                    return new GifBitmapEncoder();
                case ".tiff":
                    return new TiffBitmapEncoder();
                default:
                    return new JpegBitmapEncoder();
            }
        }
        /// <summary>
        /// 检验文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        private string CheckFileName(string fileName, int i = 1)
        {
            // Tries names until one is free: if "a.png" and "a_1.png" exist, the result is
            // "a_2.png". Only the part before the first underscore is kept, so "my_pic.png"
            // becomes "my_1.png".
            if (File.Exists(fileName))
            {
                var newName = Path.Combine(Path.GetDirectoryName(fileName), $"{Path.GetFileNameWithoutExtension(fileName).Split('_')[0]}_{i.ToString()}{Path.GetExtension(fileName)}");
                i++;
                return CheckFileName(newName, i);
            }
            return fileName;
        }
        #endregion
        #endregion

        #region 图片操作
        //放大
        private void image_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Manipulation coordinates are reported relative to the ink canvas, with translation,
            // scaling and rotation all enabled.
            e.ManipulationContainer = inkContent;
            e.Mode = ManipulationModes.All;

        }
        //放大
        private void image_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            FrameworkElement element = e.Source as FrameworkElement;
            // The source element's RenderTransform is expected to be a MatrixTransform.
            Matrix matrix = (element.RenderTransform as MatrixTransform).Matrix;
            ManipulationDelta matrixTransform = e.DeltaManipulation;
            //匹配中心点坐标
            Point point = new Point(element.ActualWidth / 2, element.ActualHeight / 2);
            // The element's centre is mapped through its current matrix, so zoom and rotation
            // pivot on where the centre appears now.
            point = matrix.Transform(point);
            //放大
            matrix.ScaleAt(matrixTransform.Scale.X, matrixTransform.Scale.Y,
           point.X, point.Y);
            //旋转
            matrix.RotateAt(e.DeltaManipulation.Rotation,
            point.X, point.Y);
            //拖动
            matrix.Translate(e.DeltaManipulation.Translation.X,
             e.DeltaManipulation.Translation.Y);
            //添加属性
            (element.RenderTransform as MatrixTransform).Matrix = matrix;
        }
        #endregion

        #region 笔触设置
        #endregion
        /// <summary>
        /// 最小化窗口
        /// </summary>
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        public void ShowWindow()
        {
            // Marshalled to the UI thread because remote navigation calls it from the event
            // listener.
            this.Dispatcher.Invoke(() =>
            {
                Show();
                SetWinMax();
                WindowState = WindowState.Normal;
            });
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void ImgPagerCtrl_PageChanged(int index, object sender)
        {
            // Clicks in the pager use the same caching and loading path as the navigation buttons.
            CurrentIndex = index;
        }

        public void SetTopMost()// 前台显示
        {
            try
            {
                IntPtr windowsHandle = new WindowInteropHelper(this).Handle;
                // The -1 insert-after handle is HWND_TOPMOST; any exception is swallowed so a
                // failure here never breaks showing the window.
                SetWindowPos(windowsHandle, -1, 0, 0, 0, 0, 0x0004 | 0x0001);
            }
            catch (Exception)
            {
            }

        }

        private void InkContent_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the canvas hides the page grid.
            PageGrid.Visibility = Visibility.Collapsed;
        }

        #endregion
    }

}
