/*
 * Sets up an ink whiteboard window and wires up its drawing tools. The public constructor prepares
 * the per-session folders. Loaded then sets the default pen, cursor, toolbar position and
 * stroke-change tracking, and tries to start a server-sent-event listener. Tool buttons only
 * switch InkCanvas.EditingMode, and InkContent_EditingModeChanged brings the cursor, radio buttons
 * and the SetPen and setEraser popups back in line with the new mode. PostMsg sends JSON only
 * while isMT is true.
 */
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
        /// <summary>
        /// Runs the private constructor first, so components and skin styles exist before paths are
        /// set. The yyyyMMddHHmmssfff suffix gives each window instance its own classroom folder,
        /// down to the millisecond.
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

            // The page grid binds to the shared ImgPagerViewModel singleton rather than to a
            // per-window model.
            PageGrid.DataContext = ImgPagerViewModel.Instance;
            SetStyles();
        }
        private void SetStyles()
        {
            // Clearing drops any local resources before the skin dictionary is merged.
            // btnInsert_Click later reads "mainBg" from here, so every skin file must define it as
            // a SolidColorBrush.
            this.Resources.Clear();
            this.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri(@"pack://application:,,,/TeldaRia.App.WhiteBoard;component/styles/" + ImgPagerViewModel.skin + ".xaml", UriKind.Absolute)
            });
        }
        private void BoardWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Equal width and height with an ellipse tip give a round pen of DefaultSize.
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
            // Both drawing and erasing go to Strokes_Changed, so change tracking sees both kinds
            // of edit.
            inkContent.StrokeCollected += Strokes_Changed;
            inkContent.StrokeErased += Strokes_Changed;
            StateChanged += MainWindow_StateChanged;
            // Screen height minus work-area height is the space taken by docked bars. For example,
            // 1080 - 1040 + 15 lifts the toolbar 55 units off the bottom edge.
            var tmp = SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height + 15;
            ToolBottomBar.Margin = new Thickness(0, 0, 120, tmp);
            // If the listener cannot start, the window falls back to standalone use. isMT becomes
            // false so PostMsg stops posting, and any partly built listener is disposed.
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

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                // Subscriber exceptions are logged instead of escaping the Closed event.
                OnWindowClosed?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Only None, Ink and EraseByPoint are handled. Any other mode leaves the cursor and
        /// toolbar as they were.
        /// </summary>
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
                    // The eraser cursor is built from an embedded resource each time the canvas
                    // enters EraseByPoint.
                    inkContent.Cursor = new Cursor(new MemoryStream(Properties.Resources.earser));
                    rdoEraser.IsChecked = true;
                    btnEraser.IsChecked = true;
                    SetPen.Visibility = Visibility.Hidden;
                    break;
            }
        }

        #region 方法
        #endregion

        #region 私有方法
        #endregion

        #region 长连接监听云端控制信息
        /// <summary>
        /// After one post returns a null response, isMT turns off and every later call does
        /// nothing.
        /// </summary>
        private void PostMsg(string jsonStr)
        {
            if (isMT)
            {
                // The response is closed, or it keeps one of the two connections to the node service.
                using (var response = SSEHelper.PostHttpResponse("http://localhost:7017/presenter", jsonStr, null, Encoding.Default))
                    if (response == null)
                        isMT = false;
            }
        }

        #endregion

        #region
        #endregion

        #region 切换页
        #endregion

        #region 绘制路径

        #endregion

        #region 设置页数
        /// <summary>
        /// The blank-page bitmap is cached per skin in the temp folder. Once it exists it is reused
        /// as is, even if the window size has changed since it was drawn.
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
            // Fills a window-sized rectangle with the skin background. At 96 DPI, pixels equal
            // device-independent units, so a 1920x1080 window gives a 1920x1080 image.
            var drawingVisual = new DrawingVisual();
            using (var dv = drawingVisual.RenderOpen())
            {
                var color = Resources["mainBg"] as SolidColorBrush;
                dv.DrawRectangle(color, null, new System.Windows.Rect(0, 0, this.Width, this.Height));
            }
            RenderTargetBitmap bmp = new RenderTargetBitmap(Convert.ToInt32(this.Width), Convert.ToInt32(this.Height), 96, 96, PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);
            var saveStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            // The encoder is chosen from the ".bmp" extension of the cached file name.
            var encoder = GenerateEncoder(Path.GetExtension(fileName));
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(saveStream);
            // The stream must be closed before InsertPage reads the file back.
            saveStream?.Close();

            InsertPage(fileName);
        }
        #endregion

        #region 三角形路径生成器
        #endregion

        /// <summary>
        /// The first click switches to ink. Clicking again while already in ink toggles the SetPen
        /// popup instead.
        /// </summary>
        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            if (inkContent.EditingMode == InkCanvasEditingMode.Ink)
            {
                SetPen.Visibility = SetPen.Visibility == System.Windows.Visibility.Hidden ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                if (SetPen.Visibility == Visibility.Visible)
                {
                    // Places the popup above the toolbar, offset by its own height plus 30.
                    SetPen.Margin = new Thickness(ToolBottomBar.Margin.Left, ToolBottomBar.Margin.Top, ToolBottomBar.Margin.Right, ToolBottomBar.Margin.Bottom + SetPen.ActualHeight + 30);
                }
            }
            inkContent.EditingMode = InkCanvasEditingMode.Ink;
            setEraser.Visibility = Visibility.Hidden;
        }

        private void UcColorButton_OnChecked(RadioButton obj)
        {
            // The "as" cast is followed by .Color, so each colour radio's Background must be a
            // SolidColorBrush or this line throws.
            DefaultColor = ((obj.Background as SolidColorBrush).Color);
            SetPen.Visibility = Visibility.Hidden;
        }

        private void BrushWidth_OnChecked(RadioButton obj)
        {
            // The pen size is carried in each width radio's FontSize.
            DefaultSize = obj.FontSize;
            SetPen.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Every click enters point erasing, then toggles the eraser popup.
        /// </summary>
        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            inkContent.EditingMode = InkCanvasEditingMode.EraseByPoint;
            setEraser.Visibility = setEraser.Visibility == System.Windows.Visibility.Hidden ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            if (setEraser.Visibility == Visibility.Visible)
            {
                var scalePoint = btnEraser.PointToScreen(new Point(0, 0));
                // Right margin = work-area right - button screen X - half the popup width. For
                // example, 1920 - 1500 - 100 = 320 puts the popup's right edge at 1600, centring
                // it on x = 1500.
                setEraser.Margin = new Thickness(ToolBottomBar.Margin.Left, ToolBottomBar.Margin.Top, SystemParameters.WorkArea.Right - scalePoint.X - setEraser.ActualWidth / 2, ToolBottomBar.Margin.Bottom + SetPen.ActualHeight + 30);
            }
        }

        private void rdoClear_Click(object sender, RoutedEventArgs e)
        {
            // Strokes.Clear raises neither StrokeCollected nor StrokeErased, so the changed flag
            // is set here by hand.
            inkContent.Strokes.Clear();
            StrokesIsChanged = true;
            // Unchecking right away makes the clear radio behave like a one-shot button.
            rdoClear.IsChecked = false;
            setEraser.Visibility = Visibility.Hidden;
            if (inkContent.EditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                // Restores the eraser radio's check when the canvas is still erasing.
                rdoEraser.IsChecked = true;
            }
        }

        private void rdoEraser_Checked(object sender, RoutedEventArgs e)
        {
            inkContent.EditingMode = InkCanvasEditingMode.EraseByPoint;
            setEraser.Visibility = Visibility.Hidden;
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            // The default tool turns off inking and minimizes the window.
            inkContent.EditingMode = InkCanvasEditingMode.None;
            WindowState = WindowState.Minimized;
        }

        #region 字段属性
        #endregion

        private void SetPen_LostFocus(object sender, RoutedEventArgs e)
        {
            SetPen.Visibility = Visibility.Hidden;
        }

        private void BoardWindow_StateChanged(object sender, EventArgs e)
        {
            #region 设置板书画笔工具条样式
            // Recomputes the same taskbar-clearing margin as in Loaded.
            var tmp = SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height + 15;
            ToolBottomBar.Margin = new Thickness(0, 0, 120, tmp);

            // A null IsChecked is left alone. Only a false value re-checks the pen and runs
            // btnPen_Click, which returns the canvas to ink mode.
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
            // Each click on the page number toggles the page grid between Visible and Collapsed.
            if (PageGrid.Visibility == Visibility.Collapsed)
            {
                PageGrid.Visibility = Visibility.Visible;
            }
            else
            {
                PageGrid.Visibility = Visibility.Collapsed;
            }
        }

    }
}
