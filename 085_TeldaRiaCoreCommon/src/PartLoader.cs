/*
 * Keeps one process-wide list of MEF catalogs, which callers fill from directories, assemblies or
 * ready-made catalogs, and composes any object against all of them. Catalogs must be added before
 * ComposeParts is called, because each call builds a container over the current list. Directory
 * paths are resolved against the application base directory and skipped when an equal path is
 * already registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using System.IO;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// 在模块化开发中，某些模块所引用的类并不在它同一项目，如果不动态地把所依赖的项目引用进来，就会产生无法解析类所在的项目的情况
    /// 为了解决这个问题，C#提供了MEF框架
    /// 利用MEF，我们就可以指定从哪些项目、程序集或目录下寻找当前所需。MEF可以帮助我们在运行时动态查找和引用其所依赖的类
    /// </summary>
    public class PartLoader
    {
        /// <summary>
        /// Shared by every caller; the shown code only appends to it and never removes entries.
        /// </summary>
        static readonly List<ComposablePartCatalog> _catalogs = new System.Collections.Generic.List<ComposablePartCatalog>();
        /// <summary>
        /// 添加目录到ComposablePartCatalog中
        /// </summary>
        /// <param name="paths"></param>
        public static void AddDirectoryCatalog(params string[] paths)
        {
            if (paths == null)
            {
                throw new ArgumentNullException("paths");
            }
            //指示动态加载并分析程序集的可用部分
            //可使用该类来发现所提供的类型和方法，还可用于创建类型的实例以遍历程序集
            var tmpCatalogs = new List<FolderCatalog>();
            for (int i = 0; i < paths.Length; i++)
            {
                // Example: with base C:\App\ and "Plugins", fullPath is C:\App\Plugins; if
                // paths[i] is already absolute, Path.Combine returns it unchanged.
                string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, paths[i]);

                // Only catalogs already stored are checked, not those gathered earlier in this
                // loop; non-folder catalogs yield null through the cast and never match.
                if (!_catalogs.Exists(item => ((item as FolderCatalog)?.Path) == fullPath))
                {
                    //表示包含从文件系统上的特定目录加载的部件
                    tmpCatalogs.Add(new FolderCatalog(fullPath));
                }
            }
            AddCatalog(tmpCatalogs.ToArray());
        }

        /// <summary>
        /// 加载程序集
        /// </summary>
        /// <param name="assembly"></param>
        public static void AddAssemblyCatalog(Assembly assembly)
        {
            var tmpCatalog = new AssemblyCatalog(assembly);
            AddCatalog(tmpCatalog);
        }

        public static void AddCatalog(params ComposablePartCatalog[] catalogs)
        {
            if (catalogs == null)
            {
                throw new ArgumentNullException("catalogs");
            }
            // An empty array is accepted and adds nothing.
            if (catalogs.Length > 0)
            {
                _catalogs.AddRange(catalogs);
            }
        }
        /// <summary>
        /// 将要创建一个组件的对象包含一个CompositionContainer， CompositionContainer是一个对象的容器，它由一个目录初始化；
        /// 当这些包含了一个import的一个组件被CompositionContainer.ComposeParts(parts)调用时，
        /// 如果最初创建的时候跟目录有匹配的export对象，则自动加载它们
        /// </summary>
        /// <param name="parts"></param>
        public static void ComposeParts(params object[] parts)
        {
            // A fresh container and aggregate catalog are built on each call, so imports come from
            // whatever catalogs are registered at that moment.
            AttributedModelServices.ComposeParts(new CompositionContainer(new AggregateCatalog(_catalogs)), parts);
        }
    }
}
