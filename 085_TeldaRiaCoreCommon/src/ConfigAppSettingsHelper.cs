/*
 * Keeps a process-wide key and value cache of add entries read from a main and an extension XML
 * file, both in the folder named by the configPath app setting. GetInstance builds the single
 * instance and loads both files once. The typed getters read from the cache and fall back to the
 * caller's default when a key is absent or its value will not convert. SetStringValue changes only
 * the cache, and Save writes cached values back into the add nodes of whichever file already holds
 * each key. The cache and paths are static, so every instance shares them.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// 配置助手
    /// </summary>
    public class ConfigAppSettingsHelper
    {
        // 使用log4net记录日志
        private static ILog _logger = log4net.LogManager.GetLogger("Config");
        // 存储应用程序配置项的字典
        private static Dictionary<string, string> _appSettings = new Dictionary<string, string>();
        // 主配置文件路径
        private static String _configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["configPath"], "dorlato.app.config");
        // 扩展配置文件路径
        private static String _configExPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["configPath"], "dorlatoEx.app.config");
        // 实例对象，用于单例模式
        private static ConfigAppSettingsHelper m_instance;
        // 锁对象，用于线程同步
        private static object _lockObj = new object();
        /// <summary>
        /// 获取唯一实例
        /// </summary>
        /// <returns></returns>
        public static ConfigAppSettingsHelper GetInstance()
        {
            // The lock makes creation and the first load happen only once, even when several
            // threads call this at the same time.
            lock (_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new ConfigAppSettingsHelper();
                    m_instance.LoadFromFile();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// 重新加载配置
        /// </summary>
        public void Load()
        {
            // Clearing first is needed because LoadFromFile adds main-file keys with Add, which
            // throws on a key that is already present.
            _appSettings.Clear();
            LoadFromFile();
        }

        /// <summary>
        /// 从配置文件加载配置
        /// </summary>
        public void LoadFromFile()
        {
            // Every element named add counts, wherever it sits in the file, not only those inside
            // appSettings.
            string startElement = "add";
            // 检查主配置文件是否存在
            if (File.Exists(_configPath))
            {
                // 使用XmlReader读取配置文件
                using (XmlReader reader = XmlReader.Create(_configPath))
                {
                    // 遍历配置文件中的每个元素
                    while (reader.Read())
                    {
                        if (reader.IsStartElement() && startElement == reader.Name)
                        {
                            // 获取配置项的键和值
                            string key = reader.GetAttribute("key");
                            string value = reader.GetAttribute("value");
                            // 如果键不为空，则添加到配置字典中
                            if (!String.IsNullOrEmpty(key))
                            {
                                // A key repeated within the main file throws ArgumentException
                                // here and ends the load, so later entries are not read.
                                _appSettings.Add(key, value);
                            }
                        }
                    }
                }
            }
            // 检查扩展配置文件是否存在
            if (File.Exists(_configExPath))
            {
                using (XmlReader reader = XmlReader.Create(_configExPath))
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement() && startElement == reader.Name)
                        {
                            // 获取配置项的键和值
                            string key = reader.GetAttribute("key");
                            string value = reader.GetAttribute("value");
                            if (!String.IsNullOrEmpty(key))
                            {
                                // 如果键已存在，则更新值
                                if (_appSettings.ContainsKey(key))
                                {
                                    // Extension entries override main ones: main A=1 and extension
                                    // A=2 leave A=2 in the cache. A key repeated inside the
                                    // extension file is also accepted, and the last value wins.
                                    _appSettings.Remove(key);
                                }

                                _appSettings.Add(key, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool isSaveSuccess = false;
            try
            {
                // 保存主配置文件
                // 检查主配置文件是否存在
                if (File.Exists(_configPath))
                {
                    // 创建XmlDocument对象，用于操作XML文件
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    // 加载主配置文件
                    xDoc.Load(_configPath);
                    // 选择所有add节点
                    foreach (XmlNode node in xDoc.SelectNodes("/configuration/appSettings/add"))
                    {
                        // 获取key
                        string key = node.Attributes["key"].Value;
                        // Only keys that already exist in the file are written; cached keys the
                        // file lacks are not added. A node without a value attribute throws, and
                        // the empty catch then skips saving this file.
                        if (_appSettings.ContainsKey(key))
                        {
                            node.Attributes["value"].Value = _appSettings[key];
                        }
                    }

                    xDoc.Save(_configPath);
                    isSaveSuccess = true;
                }
            }
            catch { }

            try
            {
                // 保存扩展配置文件
                if (File.Exists(_configExPath))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.Load(_configExPath);
                    foreach (XmlNode node in xDoc.SelectNodes("/configuration/appSettings/add"))
                    {
                        string key = node.Attributes["key"].Value;
                        if (_appSettings.ContainsKey(key))
                        {
                            // A key found in both files gets the cached value in both. With A
                            // overridden to 2 by the extension file, saving also writes 2 into the
                            // main file.
                            node.Attributes["value"].Value = _appSettings[key];
                        }
                    }

                    xDoc.Save(_configExPath);
                    // The result is true when at least one file was written; a failure in either
                    // file is swallowed.
                    isSaveSuccess = true;
                }
            }
            catch { }

            return isSaveSuccess;
        }

        /// <summary>
        /// 释放配置项
        /// </summary>
        public void Unload()
        {
            // 如果_appSettings字典不为null，则清空其所有键值对
            if (_appSettings != null)
            {
                // This leaves the cache field null. The getters and Load expect a dictionary, so
                // Unload belongs at shutdown.
                _appSettings.Clear();
            }

            _appSettings = null;
            _configPath = null;
            _logger = null;
        }

        /// <summary>
        /// 获取整数类型配置项值，如果不存在则返回默认值
        /// </summary>
        /// <param name="name">配置项名称</param>
        /// <param name="defalutValue">默认值</param>
        /// <returns>配置项值</returns>
        public int GetIntValue(string name, int defalutValue = 0)
        {
            return TryCatch<int>(v =>
            {
                // Convert.ToInt32 parses the string: "12" gives 12 and a null value gives 0. "abc"
                // throws FormatException, so TryCatch returns the default.
                if (_appSettings.ContainsKey(name))
                {
                    // 类型转换
                    v = Convert.ToInt32(_appSettings[name]);
                }
                
                return v;
            }, defalutValue, string.Format("配置项[{0}]默认值不是int类型", name));
        }

        /// <summary>
        /// 获取字符类型配置项值，如果不存在则返回默认值
        /// </summary>
        /// <param name="name">配置项名称</param>
        /// <param name="defalutValue">默认值</param>
        /// <returns>配置项值</returns>
        public string GetStringValue(string name, string defalutValue = "")
        {
            return TryCatch<string>(v =>
            {
                // A present key returns its stored value as it is, including null; only an absent
                // key yields the default.
                if (_appSettings.ContainsKey(name))
                {
                    // 类型转换
                    v = _appSettings[name];
 

                }
                return v;
            }, defalutValue, string.Format("配置项[{0}]默认值不是string类型", name));
        }

        /// <summary>
        /// 获取布尔类型配置项值，如果不存在则返回默认值
        /// </summary>
        /// <param name="name">配置项名称</param>
        /// <param name="defalutValue">默认值</param>
        /// <returns>配置项值</returns>
        public bool GetBooleanValue(string name, bool defalutValue = false)
        {
            return TryCatch<bool>(v =>
            {
                // Convert.ToBoolean accepts True or false in any letter case, and a null value
                // gives false. "1" throws, so the default is returned.
                if (_appSettings.ContainsKey(name))
                {
                    // 类型转换
                    v = Convert.ToBoolean(_appSettings[name]);
                }
                return v;
            }, defalutValue, string.Format("配置项[{0}]默认值不是bool类型", name));
        }

        /// <summary>
        /// 是否开课中
        /// </summary>
        public bool IsOpenMode { get; set; }

        /// <summary>
        /// 设置字符串配置
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetStringValue(string name, string value)
        {
            // Only existing keys with a non-null value are changed, and a new key is ignored. The
            // change stays in memory until Save.
            if(_appSettings.ContainsKey(name) && _appSettings[name] != null)
            {
                _appSettings[name] = value;
            }
        }

        public T TryCatch<T>(Func<T, T> invoker, T defalutValue, string err)
        {
            // The default is both the seed passed to invoker and the value returned if invoker
            // throws. The exception is logged at Debug level with err.
            T value = defalutValue;
            try
            {
                value = invoker(defalutValue);
            }
            catch (Exception ex)
            {

                _logger.Debug(err, ex);
 
            }

            return value;
        }

 


    }
}
