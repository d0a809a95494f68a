/*
 * Reads countdown choices from Data\Countdown.xml, which the static constructor loads once; a load
 * failure surfaces as a type initialization exception on first use. The minute and second lists
 * hold the text of every child of Countdown/Minutes or Countdown/Seconds that parses as an int,
 * and a missing element gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace Countdown_V2
{
    /// <summary>
    /// 读取计时器设置的相关数据
    /// </summary>
    internal static class CountdownConfig
    {
        static XDocument Doc;
        static CountdownConfig()
        {
            Doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Countdown.xml"));
        }
        public static List<string> MinuteSource()
        {
            return GetNodeValues("Minutes").Where(Validate).ToList();
        }
        public static List<string> SecondSource()
        {
            return GetNodeValues("Seconds").Where(Validate).ToList();
        }
        static IEnumerable<string> GetNodeValues(string nodeName)
        {
            var root = Doc.Element("Countdown");
            if (root == null)
            {
                return Enumerable.Empty<string>();
            }
            var node = root.Element(nodeName);
            if (node == null)
            {
                return Enumerable.Empty<string>();
            }
            return node.Elements().Select(s => s.Value).ToList();
        }
        static bool Validate(string no)
        {
            int idx;
            return int.TryParse(no, out idx);
        }
        public static TimeSpan GetDefaultLifeSpan()
        {
            // A missing root or attribute yields null, which Convert.ToInt32 turns into 0. The
            // value is milliseconds, so "1500" gives 1.5 seconds.
            var milSecond =Convert.ToInt32(Doc.Element("Countdown")?.Attribute("DefaultLifeSpan")?.Value);
            return new TimeSpan(0,0,0,0,milSecond);
        }
    }
}
