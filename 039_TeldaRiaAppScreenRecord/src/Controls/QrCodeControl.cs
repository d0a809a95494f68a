using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using QRCoder;

namespace TeldaRia.App.ScreenRecord.Controls
{
    /// <summary>
    /// Shows Text as a QR code (QRCoder); WBitmap is the image shown.
    /// </summary>
    public class QrCodeControl : Image
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(QrCodeControl),
            new PropertyMetadata(null, (d, e) => ((QrCodeControl)d).Render()));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public BitmapSource WBitmap
        {
            // Null when there is no text, or when the source is not a BitmapSource.
            get { return Source as BitmapSource; }
        }

        private void Render()
        {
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
            image.Freeze();
            Source = image;
        }
    }
}
