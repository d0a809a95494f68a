/*
 * Reads typed values from the appSettings section of an XML config file, and looks up config file
 * paths in the application's own config. Relative paths are resolved against the application base
 * directory. A missing file, a missing node or a failed conversion is logged, and the caller's
 * default is returned instead.
 */
using System;
using static SystemSettings.Common.Log;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Xml;

namespace SystemSettings.Common
{
    public sealed class ConfigHelper
    {
        /// <summary>
        /// 获取配置文件节点值。
        /// </summary>
        /// <param name="filePath">配置文件路径，请带上文件格式。</param>
        /// <param name="nodeKey">节点key。</param>
        /// <param name="defaultValue">默认值。</param>
        public static T GetConfigNodeValue<T>(string filePath, string nodeKey, T defaultValue = default(T))
        {
            try
            {
                // Path.Combine returns filePath unchanged when it is already rooted, so absolute
                // paths work too.
                string configFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filePath);

                if (!File.Exists(configFilePath))
                {
                    Logger.Error("配置文件不存在。路径：" + (configFilePath ?? "null"));
                    return defaultValue;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // A null XmlResolver stops the loader from fetching external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(configFilePath);
                // Item(1) is the document's second child, so the file is expected to start with an
                // XML declaration followed by the root element. For example, nodeKey "a" on
                // <configuration><appSettings><add key="a" value="1"/> yields "1". A missing node
                // gives a null reference, which lands in the catch.
                XmlAttribute xa = xmlDoc.ChildNodes.Item(1).SelectSingleNode("appSettings")
                    .SelectSingleNode("add[@key='" + nodeKey + "']").Attributes["value"];

                // The type converter for T parses the text, for example "true" into a bool. Text
                // it cannot parse throws and falls back to defaultValue.
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(xa.Value);
            }
            catch (Exception ex)
            {
                Logger.Error("获取配置文件节点值异常。", ex);
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取对应的配置文件路径
        /// </summary>
        /// <param name="fileName">配置中对应的文件名</param>
        public static string GetConfigFilePathFromAppConfig(string fileName)
        {
            // Returns null when the key is absent. GetConfigNodeValue then throws inside
            // Path.Combine within its try block and returns its default.
            return System.Configuration.ConfigurationManager.AppSettings[fileName];
        }

        
    }
}
