/*
 * Keeps one browser per mode. Each is built by the injected factory and stored under a key made
 * from the mode and the factory's engine type. Init must run before GetBrowser, which looks that
 * key up directly. Dispose frees each browser's view control and then the browser itself, and it
 * nulls the fields, so the instance cannot be used after that.
 */
using System;
using System.Collections.Generic;
using TeldaRia.Core.Interface;

namespace TeldaRia.Core.WebBrowser
{
    internal class BrowserDispatch:IDisposable
    {
        private TeldaRia.Core.Interface.ICore.IBrowserFactory _factory;
        private Dictionary<string, TeldaRia.Core.Interface.IBrowser> _browsersDict;

        public BrowserDispatch(TeldaRia.Core.Interface.ICore.IBrowserFactory factory)
        {
            _factory = factory;
            _browsersDict = new Dictionary<string, TeldaRia.Core.Interface.IBrowser>();
        }

        public void Init()
        {
            // Only embed mode is created here, so GetBrowser for any other mode throws
            // KeyNotFoundException unless it was added.
            string key = GetBrowserModeName(BrowserMode.embed);
            AddBrowser(key);
        }

        private void AddBrowser(string modeName)
        {
            var browser = _factory.CreateBrowser(modeName);
            // Dictionary.Add throws ArgumentException if the same mode key is added twice, and a
            // null browser from the factory is still stored.
            _browsersDict.Add(modeName, browser);
        }

        private string GetBrowserModeName( BrowserMode mode)
        {
            // Key joins mode and engine names, for example "embed_webkit".
            return Enum.GetName(typeof(BrowserMode), mode)+"_"+Enum.GetName(typeof(TeldaRia.Core.Interface.BrowserType),_factory.BrowserType);
        }

        public TeldaRia.Core.Interface.IBrowser GetBrowser(TeldaRia.Core.Interface.BrowserMode mode)
        {
            string key = GetBrowserModeName(mode);
            // The key is rebuilt from the factory's current BrowserType, so changing that type
            // after Init makes this lookup miss and throw KeyNotFoundException.
            return _browsersDict[key];
        }

        public void Dispose()
        {
            if (_browsersDict != null)
            {
                foreach (KeyValuePair<string, TeldaRia.Core.Interface.IBrowser> kvp in _browsersDict)
                {
                    if (kvp.Value != null)
                    {
                        System.Windows.Forms.Control control = kvp.Value.View;
                        if (control != null)
                            control.Dispose();
                        kvp.Value.Dispose();
                    }
                }
                _browsersDict.Clear();
            }
            _factory = null;
            _browsersDict = null;
        }
    }
}
