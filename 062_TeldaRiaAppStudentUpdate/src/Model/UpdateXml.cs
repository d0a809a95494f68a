/*
 * Property bag describing an update package: size, version code and name, a textual force flag,
 * package name and notes.
 */
namespace TeldaRia.App.StudentUpdate.Model
{
    public class UpdateXml
    {
        public string Name { get; set; }

        public int Size { get; set; }

        public string VersionCode { get; set; }

        public string VersionName { get; set; }

        public string Isforce { get; set; }

        public string PackageName { get; set; }

        public string Notes { get; set; }
    }
}
