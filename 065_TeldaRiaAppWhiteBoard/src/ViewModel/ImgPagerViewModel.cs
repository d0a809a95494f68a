using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TeldaRia.App.WhiteBoard.ViewModel
{
    /// <summary>
    /// The page thumbnails, kept parallel to the board's pages (same index, same Sort).
    /// </summary>
    public class ImgPagerViewModel
    {
        /// <summary>
        /// The skin whose styles/&lt;skin&gt;.xaml the board merges; the fourth start argument.
        /// </summary>
        public static string skin = "default";

        public static ImgPagerViewModel Instance { get; } = new ImgPagerViewModel();

        public ObservableCollection<PagerImage> ImageFiles { get; } = new ObservableCollection<PagerImage>();

        public void Insert2Pager(string fileName, int sort)
        {
            ImageFiles.Add(new PagerImage { Sort = sort, FileName = fileName });
        }

        public void SortPager()
        {
            var sorted = ImageFiles.OrderBy(i => i.Sort).ToList();
            for (int i = 0; i < sorted.Count; i++)
                ImageFiles.Move(ImageFiles.IndexOf(sorted[i]), i);
        }

        /// <summary>
        /// Shows the page with this Sort as the image rendered with its strokes.
        /// </summary>
        public void UpdatePagerWitchStrokesByIndex(int sort, string path)
        {
            var item = ImageFiles.FirstOrDefault(i => i.Sort == sort);
            if (item != null) item.FileName = path;
        }
    }

    public class PagerImage : INotifyPropertyChanged
    {
        private string _fileName;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Sort { get; set; }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Image)));
            }
        }

        /// <summary>
        /// Read from the file's bytes each time, so a re-rendered page shows at once and the file
        /// stays free.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                if (!File.Exists(_fileName)) return null;
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.DecodePixelWidth = 160;
                bmp.StreamSource = new MemoryStream(File.ReadAllBytes(_fileName));
                bmp.EndInit();
                return bmp;
            }
        }
    }
}
