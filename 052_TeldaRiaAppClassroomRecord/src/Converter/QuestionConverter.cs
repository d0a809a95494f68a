/*
 * Picks a packaged icon from two inputs: the bound value chooses the icon family and the converter
 * parameter chooses its state. Both are combined into a pack URI inside this assembly's Image
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;

namespace TeldaRia.App.ClassroomRecord.Converter
{
    public class QuestionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
              return null;
            string kind = "Number";
            // Only a value whose text is "0" selects List; anything else selects Number. For
            // example, value 3 with parameter "1" loads NumberChecked.png, and value 0 with
            // parameter "0" loads ListDefault.png.
            if (value.ToString() == "0")
            {
                kind = "List";
            }
            return new BitmapImage(new Uri(string.Format("pack://application:,,,/TeldaRia.App.ClassroomRecord;component/Image/{0}{1}.png", kind, Status(parameter.ToString())), UriKind.RelativeOrAbsolute));
        }

        private string Status(string pararmeter)
        {
            // Only "0" maps to Default; every other text, including an empty string, maps to
            // Checked.
            if (pararmeter == "0")
                return "Default";
            else
                return "Checked";
        }

        private BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            BitmapImage bitmapSource = new BitmapImage();

            using (MemoryStream stream = new MemoryStream())
            {
                // Saves the bitmap in its own encoded format so that BitmapImage can decode it
                // before the stream is disposed.
                bitmap.Save(stream, bitmap.RawFormat);

                bitmapSource.BeginInit();
                bitmapSource.StreamSource = stream;
                bitmapSource.CacheOption = BitmapCacheOption.OnLoad;
                bitmapSource.EndInit();
                bitmapSource.Freeze();
            }
            return bitmapSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion works in one direction only, so ConvertBack returns null.
            return null;
        }
    }
}
