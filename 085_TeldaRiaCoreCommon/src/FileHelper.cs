using System.IO;

namespace TeldaRia.Core.Common
{
    public static class FileHelper
    {
        public static void DeleteFile(string fileName)
        {
            if (File.Exists(fileName)) File.Delete(fileName);
        }

        /// <summary>
        /// Moves a folder by copying its tree to target (overwriting) and then deleting it.
        /// </summary>
        public static void MovePath_copy_delete(string source, string target)
        {
            if (!Directory.Exists(source)) return;
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (var dir in Directory.GetDirectories(source))
                MovePath_copy_delete(dir, Path.Combine(target, Path.GetFileName(dir)));
            Directory.Delete(source, true);
        }

        /// <summary>
        /// Empties a folder, keeping the folder itself.
        /// </summary>
        public static void ClearPath(string path)
        {
            if (!Directory.Exists(path)) return;
            foreach (var file in Directory.GetFiles(path)) File.Delete(file);
            foreach (var dir in Directory.GetDirectories(path)) Directory.Delete(dir, true);
        }
    }
}
