using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.Caching;
using Newtonsoft.Json.Linq;
using Settings.Interface;
using TeldaRia.Core.Common;

namespace Settings.Impl
{
    /// <summary>
    /// 配置信息加载器
    /// </summary>
    [Export(typeof(ISettingsLoader))]
    public class SettingsLoader:ISettingsLoader
    {
        // Taken from GlobalVariant.Root when read, so a loader made before Root is set finds the file.
        private string _configFile =>
            Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "Settings", "db", "SystemSettingsDb",
                "SystemSettingsDb.jdb");

        /// <summary>
        /// 获取设置的值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        public T GetValue<T>(string key)
        {
            // A missing file returns the default without logging.
            if (!File.Exists(_configFile)) return default(T);
            try
            {
                // Cached values are keyed by the bare setting key and removed when the settings
                // file changes.
                // MemoryCache, not HttpRuntime.Cache: under Mono, System.Web's first use swaps in its
                // own configuration, and the program's appSettings read empty from then on.
                if (MemoryCache.Default.Get(key) != null)
                {
                    return (T) MemoryCache.Default.Get(key);
                }

                // The dependency is created before the file is read, so an edit made during the
                // read still evicts the cached value.
                var cd = new CacheItemPolicy { ChangeMonitors = { new HostFileChangeMonitor(new[] { _configFile }) } };

                var jsonFormat = Newtonsoft.Json.JsonConvert.DeserializeObject(File.ReadAllText(_configFile));
                if (jsonFormat is Newtonsoft.Json.Linq.JObject)
                {
                    var json = (Newtonsoft.Json.Linq.JObject) jsonFormat;
                    // A missing key makes json[key] null, so Value<T> throws and the catch returns
                    // the default.
                    var t = json[key].Value<T>();
                    MemoryCache.Default.Set(key, t, cd);
                    return t;
                }

                return (T) MemoryCache.Default.Get(key);
            }
            catch (Exception exception)
            {

                Logger.Log.Error("读取授课端设置类参数时异常:", exception);

                return default(T);
            }
        }
    }
}
