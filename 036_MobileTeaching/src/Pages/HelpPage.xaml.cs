/*
 * Shows the help page. The constructor applies an optional skin background and fills the QR-code
 * control with the app download URL from the help business object. The button and the text block
 * both navigate back to the page that opened this one.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using MobileTeaching.Implements.Business;
using MobileTeaching.Interfaces.Business;

namespace MobileTeaching.Pages
{
    /// <summary>
    /// HelpPage.xaml 的交互逻辑
    /// </summary>
    public partial class HelpPage : Page
    {
        private IHelp _helpObj = new Implements.Business.Help();
        public HelpPage()
        {
            InitializeComponent();
            SetStyle();
            FillPictureBox();
        }

        private void SetStyle()
        {
            var skinName = GlobalVariant.StartParameter.SkinName;
            // Any skin other than a blank name or "default" (compared case-insensitively) replaces
            // the XAML background with that skin's help.png; e.g. "Blue" loads Image/Blue/help.png
            // from the package.
            if (!string.IsNullOrWhiteSpace(skinName)
                && !string.Equals("default", skinName, StringComparison.OrdinalIgnoreCase))
            {
                var imgBrush = new ImageBrush { ImageSource = new BitmapImage(new Uri($"pack://application:,,,/Image/{skinName}/help.png")) };
                _Main.Background = imgBrush;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            GoToLinkReadyPage();
        }

        private void FillPictureBox()
        {
            qrCodeImgControl1.Text = _helpObj.GetAppDownloadUrl();
        }

        private void TextBlock_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            GoToLinkReadyPage();
        }

        private void GoToLinkReadyPage()
        {
            // When there is no back entry, e.g. this page is the frame's first page, the click
            // does nothing.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

     
    }
}
