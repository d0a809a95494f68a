using System.Drawing;

namespace TeldaRia.Core.Common.ResourceManager
{
    /// <summary>
    /// Images the controls show. The product's art is not in this tree: each image is a blank
    /// placeholder of the size its picture box shows, the window icon is the system's application icon.
    /// </summary>
    public static class ImageResource
    {
        public static Image Login_error => new Bitmap(36, 36);

        public static Image Login_warning => new Bitmap(36, 36);

        public static Image Login_right => new Bitmap(36, 36);

        public static Icon ApplicationIco => SystemIcons.Application;
    }
}
