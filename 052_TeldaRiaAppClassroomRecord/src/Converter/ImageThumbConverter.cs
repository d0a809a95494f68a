/*
 * Turns a bound file path into a frozen BitmapImage that is loaded fully into memory. When it
 * can't, it hands the bound value back unchanged, and ConvertBack also passes values through
 * untouched.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace TeldaRia.App.ClassroomRecord.Converter
{
    public class ImageThumbConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
                {
                    // A relative path is resolved against the process's current directory. For
                    // example, img\a.png becomes an absolute path under that directory.
                    String pathFile = Path.GetFullPath(value.ToString());
                    BitmapImage bitMap = new BitmapImage();
                    // A path to a missing file returns the original value.
                    if (File.Exists(pathFile))
                    {
                        bitMap.BeginInit();
                        // OnLoad decodes the whole image during EndInit, so the stream can be
                        // disposed as soon as the using block ends. Reading the bytes into memory
                        // first means the file itself is not kept open.
                        bitMap.CacheOption = BitmapCacheOption.OnLoad;
                        using (Stream imgStream = new MemoryStream(File.ReadAllBytes(pathFile)))
                        {
                            bitMap.StreamSource = imgStream;
                            bitMap.EndInit();
                            // Freezing makes the bitmap read-only, so it can be shared across
                            // threads.
                            bitMap.Freeze();
                        }
                        return bitMap;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached when the value is null or blank, when the file is missing, or when reading or
            // decoding throws.
            return value;
        }

        private BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            BitmapImage bitmapSource = new BitmapImage();

            using (MemoryStream stream = new MemoryStream())
            {
                // Re-encodes the GDI+ bitmap in its own format so that BitmapImage can decode it
                // from the stream. OnLoad finishes that decoding before the stream is disposed.
                bitmap.Save(stream, bitmap.RawFormat);

                bitmapSource.BeginInit();
                bitmapSource.StreamSource = stream;
                bitmapSource.CacheOption = BitmapCacheOption.OnLoad;
                bitmapSource.EndInit();
                bitmapSource.Freeze();
            }
            return bitmapSource;
        }

        private void ClearDirectory(string directory)
        {
            try
            {
                // Deletes only the files directly inside the folder, not its subfolders. The first
                // failure ends the loop and is ignored.
                foreach (var file in System.IO.Directory.GetFiles(directory))
                {
                    System.IO.File.Delete(file);
                }
            }
            catch
            {
                // 错误文件删除不成功没关系
            }
        }

        public object  ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
