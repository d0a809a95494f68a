/*
 * Gives one shared SettingsLoaderHelper, built on first use of Instance. Its constructor adds the
 * Settings.Impl assembly to PartLoader's catalog and composes itself, which fills the imported
 * ISettingsLoader that SettingsLoader hands out.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using Settings.Interface;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// Gives the ISettingsLoader of Settings.Impl, which reads what the settings program saved.
    /// </summary>
    public class SettingsLoaderHelper
    {
        private static Lazy<SettingsLoaderHelper> _instance = new Lazy<SettingsLoaderHelper>();
        public static SettingsLoaderHelper Instance { get { return _instance.Value; } }

        [Import(typeof(ISettingsLoader))]
        private Lazy<ISettingsLoader> _settingsLoader;
        public Lazy<ISettingsLoader> SettingsLoader { get { return _settingsLoader; } }

        public SettingsLoaderHelper()
        {
            PartLoader.AddAssemblyCatalog(Assembly.Load("Settings.Impl"));
            // Composition comes after the catalog is added, so the import can find the
            // ISettingsLoader export in Settings.Impl.
            PartLoader.ComposeParts(this);
        }
    }
}
