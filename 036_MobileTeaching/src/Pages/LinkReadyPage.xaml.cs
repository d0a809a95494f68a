/*
 * Shows the page that waits for a connection. The constructor skins the background, puts the
 * business object's QR string into the QR-code control and hooks Loaded, which restores a
 * minimized host window and makes it topmost. The text block navigates to a new HelpPage in the
 * same navigation service, whose back action returns here. The button shuts the application down,
 * or hides the host window when there is no application object.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using MobileTeaching.Implements.Business;
using MobileTeaching.Interfaces.Business;

namespace MobileTeaching.Pages
{
    /// <summary>
    /// LinkReadyPage.xaml 的交互逻辑
    /// </summary>
    public partial class LinkReadyPage : Page
    {
        private ILinkReady linkReadyObj = new LinkReady();

        public LinkReadyPage()
        {
            InitializeComponent();
            SetStyle();
            FillPictureBox();
            Loaded += LinkReadyPage_Loaded;
        }

        private void SetStyle()
        {
            var skinName = GlobalVariant.StartParameter.SkinName;
            // Uses the same skin rule as the help page, but loads bg_small.png; a blank or
            // "default" skin keeps the XAML background.
            if (!string.IsNullOrWhiteSpace(skinName)
                && !string.Equals("default", skinName,
                    StringComparison.OrdinalIgnoreCase))
            {
                var imgBrush = new ImageBrush();
                var imgSource = new BitmapImage(
                    new Uri($"pack://application:,,,/Image/{skinName}/bg_small.png"));
                imgBrush.ImageSource = imgSource;
                _Main.Background = imgBrush;
            }
        }

        private void LinkReadyPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup walks the visual tree, so it only finds a window once the page is
            // attached to one, which is why this runs on Loaded rather than in the constructor.
            var window = GetAncestor<Window>(this);
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Topmost = true;
        }

        private void TextBlock_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var helpPage = new HelpPage();
            NavigationService.GetNavigationService(this)?.Navigate(helpPage);
        }

        /// <summary>
        /// 给二维码图片赋值
        /// 指向镜像服务器>获得配置客户端连接参数
        /// </summary>
        void FillPictureBox()
        {
            qrCodeImgControl1.Text = linkReadyObj.QrCodeString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                Application.Current.Shutdown();
                return;
            }
            var wnd = GetAncestor<Window>(this);
            wnd.Hide();
        }

        /// <summary>
        /// 获得父窗体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reference"></param>
        /// <returns></returns>
        public static T GetAncestor<T>(DependencyObject reference) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(reference);
            // Stops at the first ancestor of type T or at the root; when nothing matches, parent
            // ends as null and the cast returns null.
            while (!(parent is T) && parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return (T)parent;
        }
    }
}
