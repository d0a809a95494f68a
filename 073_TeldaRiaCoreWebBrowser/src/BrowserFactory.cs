/*
 * Builds browser kernels and browsers for the engine type given at construction, which can be
 * changed later through BrowserType. CreateKernel and CreateBrowser branch on that type. Webkit
 * gives new Webkit objects, geckofx goes to methods that return null, and any other type throws
 * NotImplementedException.
 */
using System;
using TeldaRia.Core.Interface;

namespace TeldaRia.Core.WebBrowser
{
    public class BrowserFactory : TeldaRia.Core.Interface.ICore.IBrowserFactory
    {
        /// <summary>
        /// The type is read on every create call, so a change through the setter affects all later
        /// calls.
        /// </summary>
        private TeldaRia.Core.Interface.BrowserType _type;
        public TeldaRia.Core.Interface.BrowserType BrowserType
        {
            get { return _type; }
            set { _type = value; }
        }
        public BrowserFactory(BrowserType type)
        {
            _type = type;
        }

        public IBrowserKernel CreateKernel()
        {
            IBrowserKernel kernel = null;
            // For geckofx the result is null rather than an exception, so callers get null back.
            if (BrowserType == BrowserType.geckofx)
            {
                kernel = CreateGeckofxKernel();
            }
            else if (BrowserType == BrowserType.webkit)
            {
                kernel = CreateWebkitKernel();
            }
            else
            {
                throw new NotImplementedException("no implemented BrowserKerner");
            }
            return kernel;
        }

        /// <summary>
        /// The name is passed through to the new browser; BrowserDispatch supplies a key such as
        /// embed_webkit.
        /// </summary>
        public IBrowser CreateBrowser(string name)
        {
            IBrowser browser = null;
            if (BrowserType == BrowserType.geckofx)
            {
                browser = CreateGeckofxBrowser(name);
            }
            else if (BrowserType == BrowserType.webkit)
            {
                browser = CreateWebkitBrowserl(name);
            }
            else
            {
                throw new NotImplementedException("no implemented Browser");
            }
            return browser;
        }

        public IBrowserKernel CreateGeckofxKernel()
        {
            return null;
        }

        public IBrowserKernel CreateWebkitKernel()
        {
            return new WebkitKernel();
        }

        public IBrowser CreateGeckofxBrowser(String name)
        {
            return null;
        }

        public IBrowser CreateWebkitBrowserl(String name)
        {
            return new WebkitBrowser(name);
        }
    }
}
