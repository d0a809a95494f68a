/*
 * Small floating window bound to the shared CountdownViewModel that stands in for the main window.
 * Each time it becomes visible it jumps to (10,10), and it can be dragged. A press on the border
 * that ends without moving it hides this window, shows the main window and turns off the view
 * model's auto-fade through SetVisible("Visible", false). Its icon is loaded through the
 * dispatcher after Loaded.
 */
using Countdown_V2.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Countdown_V2
{
    /// <summary>
    /// MiniToolWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MiniToolWindow : Window
    {
        private MainWindow _mainWindow;

        public MiniToolWindow(MainWindow mainWindow)
        {
            this._mainWindow = mainWindow;
            InitializeComponent();
            this.DataContext = CountdownViewModel.Instance;
            this.IsVisibleChanged += MiniToolWindow_IsVisibleChanged;
            this.Loaded += MiniToolWindow_Loaded;
        }

        private void MiniToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitIcon();
        }

        private void InitIcon()
        {
            //异步加载图片
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.UriSource = new Uri("pack://application:,,,/images/Countdown.ico", UriKind.Absolute);
                bmp.EndInit();
                // Freezing makes the bitmap read-only, so it can be used from any thread once
                // assigned.
                bmp.Freeze();
                this.Icon = bmp;
            }));
        }

        private void MiniToolWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property==IsVisibleProperty)
            {
                bool visible;
                // NewValue is a boxed bool, so ToString gives "True" or "False" and the parse
                // succeeds for this property.
                if (bool.TryParse(e.NewValue.ToString(),out visible))
                {
                    if (visible)
                    {
                        //重新显示在左上角
                        this.Left = 10d;
                        this.Top = 10d;
                    }
                }
            }
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var at = new Point(Left, Top);
                // DragMove blocks until the mouse button is released. It throws if the left button
                // is not down, and the empty catch absorbs that.
                this.DragMove();
                // DragMove takes the button-up, so a click that moved nothing restores here.
                if (at == new Point(Left, Top)) Window_MouseLeftButtonUp(sender, e);
            }
            catch (Exception)
            {
                //do nothing
            }
        }

        /// <summary>
        /// 显示主窗口
        /// </summary>
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Hide();
            this._mainWindow.Show();
            //取消小窗口自动变淡效果
            CountdownViewModel.Instance.SetVisible("Visible", false);
        }

       
    }
}
