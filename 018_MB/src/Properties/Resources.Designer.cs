using System.Drawing;
using System.Resources;

namespace MB.Properties
{
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("MB.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static Bitmap up { get { return (Bitmap)ResourceManager.GetObject("up"); } }
        internal static Bitmap down { get { return (Bitmap)ResourceManager.GetObject("down"); } }
        internal static Bitmap left { get { return (Bitmap)ResourceManager.GetObject("left"); } }
        internal static Bitmap right { get { return (Bitmap)ResourceManager.GetObject("right"); } }
    }
}
