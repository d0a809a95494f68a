using System;
using System.IO;
using System.Windows;
using log4net;
using log4net.Config;
using Newtonsoft.Json;
using TeldaRia.App.ScreenRecord.Model;

namespace TeldaRia.App.ScreenRecord
{
    /// <summary>
    /// Started by 064 ScreenRecord with one argument, the start parameter as single-quoted JSON.
    /// </summary>
    public partial class App : Application
    {
        public static ILog Log = LogManager.GetLogger("ScreenRecord");

        public static StartParameter StartParameter { get; private set; } = new StartParameter();

        public static bool UseMobileAudioInputDevice
        {
            get { return StartParameter.UseMobileAudioInputDevice; }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The config file is watched, so edits to it apply without a restart.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "log4net.config")));
            // Logged only; the exception is not marked handled, so the app still ends.
            DispatcherUnhandledException += (s, a) => Log.Error("Handled By DispatcherUnhandledException:", a.Exception);
            try
            {
                // Only the first argument is read; JSON "null" keeps the defaults, and bad JSON is
                // logged and keeps them too.
                if (e.Args.Length > 0)
                    StartParameter = JsonConvert.DeserializeObject<StartParameter>(e.Args[0]) ?? StartParameter;
            }
            catch (Exception ex)
            {
                Log.Error("传入参数反序列化不正确.", ex);
            }
            base.OnStartup(e);
        }
    }
}
