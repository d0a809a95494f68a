using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MobileTeaching.Pages
{
    /// <summary>
    /// Pages through the pictures a phone cast (ImageCast, served by node); closing hides the
    /// window again as after pairing.
    /// </summary>
    public partial class PictureBrowserPage : Page
    {
        private readonly IList<Uri> _uriList;
        private int _index;

        public PictureBrowserPage(IList<Uri> uriList)
        {
            InitializeComponent();
            _uriList = uriList;
            ShowPicture(0);
        }

        private void ShowPicture(int index)
        {
            // With no pictures, the picture and the page text stay as they were.
            if (_uriList.Count == 0)
            {
                return;
            }
            // Clamped, so Previous on the first picture and Next on the last stay put; index 3 of
            // three pictures gives 2 and "3/3".
            _index = Math.Max(0, Math.Min(index, _uriList.Count - 1));
            ImgPicture.Source = new BitmapImage(_uriList[_index]);
            TxtPage.Text = $"{_index + 1}/{_uriList.Count}";
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            ShowPicture(_index - 1);
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            ShowPicture(_index + 1);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new Uri("Pages/SucessPage.xaml", UriKind.Relative));
            // Hidden, not closed, so the window can be shown again.
            Window.GetWindow(this)?.Hide();
        }
    }
}
