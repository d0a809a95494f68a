/*
 * Enforces a single running instance through a named mutex, then seeds the shared countdown view
 * model with the configured default span, overriding it with a command-line millisecond value or
 * otherwise calling Ready.
 */
using System;
using System.Windows;
using System.Threading;
using Countdown_V2.ViewModel;

namespace Countdown_V2
{
    public partial class App : Application
    {
        /// <summary>
        /// Static, so the mutex stays referenced while the process runs.
        /// </summary>
        private static Mutex SingleInstanceMutex;


        public bool CheckSingleInstance()
        {
            bool createdNew;
            SingleInstanceMutex = new Mutex(true, "Countdown", out createdNew);

            if (!createdNew)
            {
                return false;
            }
            return true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {

            if (!CheckSingleInstance()) { Environment.Exit(0); return; }

            TimeSpan defaultSpan = CountdownConfig.GetDefaultLifeSpan();

            CountdownViewModel.Instance.SetLifeSpan(defaultSpan.Minutes.ToString(), defaultSpan.Seconds.ToString());

            if (e.Args.Length > 0 && !string.IsNullOrEmpty(e.Args[0]))
            {
                // The argument is milliseconds: "90000" yields 1 minute 30 seconds; hours are
                // dropped, and non-numeric text throws.
                TimeSpan span = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(e.Args[0]));
                CountdownViewModel.Instance.SetLifeSpan(span.Minutes.ToString(), span.Seconds.ToString());
            }
            else
            {
                CountdownViewModel.Instance.Ready();
            }

            base.OnStartup(e);
        }
    }
}
