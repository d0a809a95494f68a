using System.IO;

namespace PictureView.Properties
{
    /// <summary>
    /// The project's resources (no .resx came with it): earser, the eraser cursor (a plain
    /// placeholder).
    /// </summary>
    internal static class Resources
    {
        internal static byte[] earser
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("PictureView.Resources.earser.cur"))
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }
    }
}
