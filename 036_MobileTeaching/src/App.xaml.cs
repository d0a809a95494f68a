/*
 * Starts the WPF application only when exactly one command-line argument is given. That argument
 * is parsed as JSON into the global start parameter before normal startup continues. Any other
 * argument count, an empty argument or JSON that fails to parse is logged where needed and ends
 * the process with exit code 0. Exceptions that reach the UI dispatcher are logged.
 */
using Newtonsoft.Json;
using System;
using System.Windows;

namespace MobileTeaching
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private App()
        {
            // Subscribed in the constructor, so the handler is in place before any startup code
            // runs on the dispatcher.
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Log?.Error($"Handled By DispatcherUnhandledException:", e.Exception);
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            // Zero arguments or several arguments are both rejected here.
            if (e.Args.Length == 1)
            {
                try
                {
                    var jsonString = e.Args[0];
                    if (string.IsNullOrEmpty(jsonString))
                    {
                        // An empty argument exits before base startup runs, so normal startup
                        // never begins.
                        Environment.Exit(0); return;
                    }
                    GlobalVariant.StartParameter = JsonConvert.DeserializeObject<Model.StartParameter>(jsonString);
                    // Base startup is reached only after the start parameter is set, so later
                    // startup code can read it.
                    base.OnStartup(e);
                }
                catch (Exception ex)
                {
                    Logger.Log?.Error("传入参数反序列化不正确.", ex);
                    Environment.Exit(0);
                }
            }
            else
            {
                Logger.Log?.Error("传入参数不正确.");
                Environment.Exit(0);
            }
        }
    }
}
