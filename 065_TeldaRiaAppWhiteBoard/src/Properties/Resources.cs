/*
 * Reads two embedded resources by file name: the log4net configuration as text and the eraser
 * cursor as bytes.
 */
using System.IO;

namespace TeldaRia.App.WhiteBoard.Properties
{
    /// <summary>
    /// The program's embedded resources: its log4net configuration and the eraser cursor.
    /// </summary>
    internal class Resources
    {
        internal static string log4net
        {
            get { using (var reader = new StreamReader(Open("log4net.config"))) return reader.ReadToEnd(); }
        }

        internal static byte[] earser
        {
            get { using (var s = Open("earser.cur")) using (var ms = new MemoryStream()) { s.CopyTo(ms); return ms.ToArray(); } }
        }

        private static Stream Open(string name)
        {
            // Names get the resource path prefixed, so Open("earser.cur") asks for
            // TeldaRia.App.WhiteBoard.Resources.earser.cur.
            return typeof(Resources).Assembly.GetManifestResourceStream("TeldaRia.App.WhiteBoard.Resources." + name);
        }
    }
}
