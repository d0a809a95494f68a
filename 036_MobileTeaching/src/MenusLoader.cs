/*
 * Loads menu view models from the Plugins directory through MEF and keeps them on one shared
 * instance. LoadMenus adds that directory's catalog and composes the shared instance, which fills
 * the ImportMany list. Menus stays null until that has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;

using TeldaRia.App.Common;
using TeldaRia.Core.Common;

using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.ViewModel;

namespace MobileTeaching
{
    public class MenusLoader
    {
        private static MenusLoader _instance;
        public static MenusLoader Instance
        {
            get
            {
                return _instance ?? (_instance = new MenusLoader());
            }
        }

        /// <summary>
        /// Each entry creates its view model only when Value is read, so name metadata can be
        /// checked first.
        /// </summary>
        [ImportMany(typeof(IMenuViewModel))]
        private List<Lazy<IMenuViewModel, INameMetadata>> _menus { get; set; } 
        public List<Lazy<IMenuViewModel, INameMetadata>> Menus
        {
            get
            {
                return _menus;
            }
        }

        public void LoadMenus()
        {
            var watch = Stopwatch.StartNew();
            try
            {
                PartLoader.AddDirectoryCatalog("Plugins");
                PartLoader.ComposeParts(_instance);
            }
            catch (Exception e)
            {
                // A failure is only logged, so Menus may still be null, and the timing is still
                // written.
                Logger.Log.Error("执行加载菜单组件时发生异常.", e);
            }

            Logger.Log.Debug(string.Format("执行加载菜单组件耗时:{0}", watch.ElapsedMilliseconds));
        }
    }
}
