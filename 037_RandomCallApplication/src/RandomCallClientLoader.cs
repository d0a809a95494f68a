using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using IRemoteControl;

namespace RandomCall.Application
{
    /// <summary>
    /// Composes IRandomCallClient from Plugins\RemoteControl.dll, as the quick-answer and countdown
    /// programs do; RandomCallClient stays null when the file is missing or composition fails.
    /// </summary>
    internal class RandomCallClientLoader
    {
        private static readonly object AyncRoot = new object();
        private static RandomCallClientLoader _instance;

        public static RandomCallClientLoader Instance
        {
            get
            {
                // The constructor runs inside the lock, so concurrent first calls build only one
                // loader.
                lock (AyncRoot)
                {
                    return _instance ?? (_instance = new RandomCallClientLoader());
                }
            }
        }

        [Import(typeof(IRandomCallClient))]
        public IRandomCallClient RandomCallClient { get; set; }

        private RandomCallClientLoader()
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "RemoteControl.dll");
                // A missing file is only logged; the client stays null and callers must allow for
                // that.
                if (File.Exists(filePath))
                {
                    // Fills the [Import] property; a failure here is caught below and leaves it
                    // null.
                    new CompositionContainer(new AssemblyCatalog(Assembly.LoadFile(filePath))).ComposeParts(this);
                }
                else
                {
                    Log.Logger.Error(string.Format("文件{0}不存在.将会导致点名功能不能被遥控.", filePath));
                }
            }
            catch (Exception e)
            {
                Log.Logger.Error("RandomCallClientLoader构造函数执行时异常.", e);
            }
        }
    }
}
