using System.IO;

namespace TeldaRia.App.ScreenRecord.Properties
{
    /// <summary>
    /// The project's resources (no .resx came with it): du, the sound looped while the recording
    /// panel shows (a short silent placeholder).
    /// </summary>
    internal static class Resources
    {
        internal static Stream du
        {
            get { return typeof(Resources).Assembly.GetManifestResourceStream("TeldaRia.App.ScreenRecord.Resources.du.wav"); }
        }
    }
}
