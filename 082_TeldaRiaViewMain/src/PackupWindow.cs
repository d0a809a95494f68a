using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TeldaRia.View.Main
{
    /// <summary>
    /// 精简工具条: the toolbar packed up into one small button; while it shows, the main toolbar is
    /// hidden. A click (not a drag) unpacks it at its place.
    /// </summary>
    public class PackupWindow : Window
    {
        public MainWindow MainTool { get; set; }

        public PackupWindow()
        {
            Title = "精简工具条";
            Width = 60;
            Height = 60;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Background = new SolidColorBrush(Color.FromRgb(0xe1, 0xf0, 0xff));
            Content = new TextBlock { Text = "展开", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            LocationChanged += (s, e) => DisplayPositionConstraint(this);
            MouseLeftButtonDown += PackupWindow_MouseLeftButtonDown;
        }

        private void PackupWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double left = Left, top = Top;
            DragMove();
            if (left != Left || top != Top || MainTool == null || !MainTool.AllowToSwitchToolbar)
            {
                return;
            }
            MainTool.ResetToolbarAllowState();
            MainTool.Left = Left;
            MainTool.Top = Top + Height - MainTool.Height;
            Hide();
        }

        /// <summary>
        /// Keeps the window within the screen's work area.
        /// </summary>
        public static void DisplayPositionConstraint(Window window)
        {
            Rect area = SystemParameters.WorkArea;
            window.Left = Math.Max(area.Left, Math.Min(window.Left, area.Right - window.ActualWidth));
            window.Top = Math.Max(area.Top, Math.Min(window.Top, area.Bottom - window.ActualHeight));
        }
    }
}
