using System.Drawing;
using System.IO;

namespace TeldaRia.Core.Common
{
    public static class ImageHelper
    {
        /// <summary>
        /// Loads an image from a path under GlobalVariant.ImagePath, or from an absolute path. A
        /// missing file gives null, so the control shows no image.
        /// </summary>
        public static Image GetImage(string path)
        {
            var file = Path.Combine(GlobalVariant.ImagePath ?? "", path);
            return File.Exists(file) ? Image.FromFile(file) : null;
        }
    }
}
