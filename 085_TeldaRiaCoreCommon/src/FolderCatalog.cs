using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// The parts of a plug-in folder, composed assembly by assembly: where an assembly's types
    /// cannot all be loaded (a view whose UI library the runtime lacks), the types that did load
    /// are taken and the rest are left out with a log line.
    /// </summary>
    public class FolderCatalog : AggregateCatalog
    {
        public string Path { get; private set; }

        public FolderCatalog(string path)
        {
            Path = path;
            foreach (var file in Directory.GetFiles(path, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("无法加载插件:" + file, ex);
                    continue;
                }
                try
                {
                    var catalog = new AssemblyCatalog(assembly);
                    catalog.Parts.ToArray();
                    Catalogs.Add(catalog);
                }
                catch (ReflectionTypeLoadException ex)
                {
                    Logger.Log.Info(string.Format("插件{0}的部分类型无法加载,已略过:{1}", file, ex.LoaderExceptions.FirstOrDefault()?.Message));
                    Catalogs.Add(new TypeCatalog(ex.Types.Where(t => t != null && MembersLoad(t))));
                }
            }
        }

        /// <summary>
        /// A type that loaded may still hold a field or property of a type that cannot (a window
        /// in a menu plug-in); MEF reads them all, so such a type is left out too.
        /// </summary>
        private static bool MembersLoad(Type type)
        {
            var flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            try
            {
                type.GetProperties(flags);
                // MEF asks this of every part; the runtime lays the type out for it, which fails
                // where a field's type could not be loaded.
                typeof(IDisposable).IsAssignableFrom(type);
                return type.GetFields(flags).All(f => f.FieldType != null);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
