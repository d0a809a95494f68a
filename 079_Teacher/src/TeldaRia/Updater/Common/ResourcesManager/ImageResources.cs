/*
 * Builds each dialog image on demand as a bitmap filled with a background colour and carrying a
 * centred label. Every property read draws a new Bitmap, so each caller gets a distinct instance
 * of its own.
 */
using System.Drawing;

namespace TeldaRia.Updater.Common.ResourcesManager
{
    /// <summary>
    /// Images of the updater's dialogs. The product's art is not in this tree: each is drawn plainly
    /// in the size and colours of the control that shows it.
    /// </summary>
    public static class ImageResources
    {
        public static Image massageDlg_close_up => Draw(15, 15, Color.Transparent, "×", Color.Gray);
        public static Image massageDlg_close_over => Draw(15, 15, Color.Transparent, "×", Color.Black);
        public static Image massageDlg_close => Draw(15, 15, Color.Transparent, "×", Color.Gray);
        public static Image massageBigDlg_line => Draw(14, 30, Color.FromArgb(226, 226, 226), "", Color.Empty);
        public static Image updater_banner => Draw(110, 110, Color.FromArgb(0, 153, 204), "↑", Color.White);
        public static Image core_setup_Button_ok => Draw(60, 26, Color.FromArgb(0, 153, 204), "确定", Color.White);
        public static Image core_setup_Button_cancel => Draw(60, 26, Color.FromArgb(226, 226, 226), "取消", Color.Black);

        private static Image Draw(int width, int height, Color back, string text, Color fore)
        {
            var image = new Bitmap(width, height);
            using (var g = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, height / 2, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(fore))
            {
                g.Clear(back);
                // The font is half the image height in pixels, using integer division, so 15 gives
                // 7. The measured size centres the text by halving the leftover width and height.
                // For the empty label of the line image, only the fill shows.
                var size = g.MeasureString(text, font);
                g.DrawString(text, font, brush, (width - size.Width) / 2, (height - size.Height) / 2);
            }
            return image;
        }
    }
}
