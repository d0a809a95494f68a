/*
 * Shows a help overlay that places hint images on a Canvas at screen points handed in by the
 * caller, with the close image set under the sound hint and kept inside the primary screen. The
 * constructor only stores the points, and Loaded applies them once the images' ActualWidth is
 * known. The parameterless constructor leaves every point at (0,0). A left-button press handled by
 * Image_MouseDown closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Countdown_V2
{
    /// <summary>
    /// HelpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HelpWindow : Window
    {
        private Point _miniScreenPoint;
        private Point _timeScreenPoint;
        private Point _eyeScreenPoint;
        private Point _soundScreenPoint;
        private Point _pbuttomScreenPoint;

        /// <summary>
        /// 命令指示 
        /// </summary>
        public HelpWindow(Point pmini, Point ptime, Point peye, Point psound, Point pbuttom) :this()
        {
            _miniScreenPoint = pmini;
            _timeScreenPoint = ptime;
            _eyeScreenPoint = peye;
            _soundScreenPoint = psound;
            _pbuttomScreenPoint = pbuttom;
        }

        public HelpWindow()
        {
            InitializeComponent();
            this.Loaded += HelpWindow_Loaded;
        }

        /// <summary>
        /// This runs after layout, so the ActualWidth values are real. The mini hint is shifted
        /// left by its own width so that its right edge lands on its point.
        /// </summary>
        private void HelpWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //计算Image的位置并变更
           
            Canvas.SetLeft(img_Mini, _miniScreenPoint.X-img_Mini.ActualWidth);
            Canvas.SetTop(img_Mini, _miniScreenPoint.Y);

            Canvas.SetLeft(img_Time, _timeScreenPoint.X);
            Canvas.SetTop(img_Time, _timeScreenPoint.Y);

            Canvas.SetLeft(img_Eye, _eyeScreenPoint.X);
            Canvas.SetTop(img_Eye, _eyeScreenPoint.Y);

            Canvas.SetLeft(img_Sound, _soundScreenPoint.X);
            Canvas.SetTop(img_Sound, _soundScreenPoint.Y);

            // 保证不超出屏幕 
            var left = _soundScreenPoint.X + img_Sound.ActualWidth;
            // Example: a sound X of 1800 and a width of 200 give 2000. On a 1920-wide screen the
            // close image goes to 1920 minus its width; otherwise its right edge lines up with the
            // sound image's right edge.
            if (left>SystemParameters.PrimaryScreenWidth)
            {
                left = SystemParameters.PrimaryScreenWidth - img_Close.ActualWidth;
            }
            else
            {
                left = left - img_Close.ActualWidth;
            }

            Canvas.SetLeft(img_Close, left);
            Canvas.SetTop(img_Close, _pbuttomScreenPoint.Y);
        }
       

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //关闭窗口
            if (e.LeftButton==MouseButtonState.Pressed)
            {
                this.Close();
            }
        }
    }
}
