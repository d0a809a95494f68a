/*
 * Exposes one lazily created loader that loads Plugins\RemoteControl.dll from the application
 * folder and lets MEF fill the CountdownClient import from it. If the DLL is absent or composition
 * throws, the error is logged and CountdownClient stays null, so callers must check it before use.
 */
using IRemoteControl;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Reflection;

namespace Countdown_V2
{
    /// <summary>
    /// 倒计时插件加载机制
    /// </summary>
   internal class CountdownClientLoader
    {
        static CountdownClientLoader _instance;
        public static CountdownClientLoader Instance
        {
            get
            {
                if (_instance==null)
                {
                    lock (AyncRoot)
                    {
                        // The new loader is assigned and returned inside the lock, and its
                        // constructor runs the plugin composition, so the first access carries the
                        // cost of loading the DLL.
                        return _instance = new CountdownClientLoader();
                    }
                }
                return _instance;
            }
        }
      
        /// <summary>
        /// MEF框架导入点
        /// </summary>
        [Import(typeof(ICountdownClient))]
        public ICountdownClient CountdownClient { get; set; }

        static readonly object AyncRoot = new object();//异步锁
        /// <summary>
        /// 启动的时候加载插件类
        /// </summary>
        private CountdownClientLoader()
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "RemoteControl.dll");
                if (File.Exists(path))
                {
                    // ComposeParts looks for an ICountdownClient export in the loaded assembly and
                    // sets it on this instance's CountdownClient property.
                    AttributedModelServices.ComposeParts(new CompositionContainer(new AssemblyCatalog(Assembly.LoadFile(path))), this);
                }
                else
                {
                    Log.Logger.Error($"文件{path}不存在.将会导致计时器功能不能被遥控.");
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error("CountdownClientLoader构造函数执行时异常.",ex);
            }
        }
    }
}
