/*
 * Gives the product version by loading update.xml under the bin directory on every get of Version,
 * with no caching. Any failure is logged and gives an empty string.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace TeldaRia.Core.Common.XmlHelper
{
    /// <summary>
    /// The product's version, as the updater keeps it in bin\updateconfig\update.xml (&lt;version&gt;).
    /// </summary>
    public class XMlHelperForVType
    {
        public static XMlHelperForVType Instance { get; } = new XMlHelperForVType();

        public string Version
        {
            get
            {
                try
                {
                    // A missing version element makes Element return null, so reading Value
                    // throws, and the catch handles that too.
                    return XElement.Load(Path.Combine(GlobalVariant.BinDir, "updateconfig", "update.xml")).Element("version").Value;
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("读取版本号失败", ex);
                    return "";
                }
            }
        }
    }
}
