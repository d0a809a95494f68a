using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using QRCoder;

namespace MobileTeaching.UserControls
{
    /// <summary>
    /// Shows Text as a QR code (QRCoder), in place of Gma.QrCodeNet's QrCodeImgControl.
    /// </summary>
    public class QrCodeImgControl : Image
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(QrCodeImgControl),
            new PropertyMetadata(null, (d, e) => ((QrCodeImgControl)d).Render()));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private void Render()
        {
            // Null or empty text clears the image.
            if (string.IsNullOrEmpty(Text))
            {
                Source = null;
                return;
            }
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole stream during EndInit, so the MemoryStream is not needed
            // afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            // Error correction M, 10 pixels per module, with the quiet zone drawn.
            image.StreamSource = new MemoryStream(PngByteQRCodeHelper.GetQRCode(Text, QRCodeGenerator.ECCLevel.M, 10, true));
            image.EndInit();
            // Frozen, so it can no longer change and can be used from other threads.
            image.Freeze();
            Source = image;
        }
    }
}
