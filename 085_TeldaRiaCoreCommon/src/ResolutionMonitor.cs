using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// Tells the full-screen windows when the display settings change: the primary screen's bounds
    /// and working area.
    /// </summary>
    public class ResolutionMonitor
    {
        private static readonly Lazy<ResolutionMonitor> _instance = new Lazy<ResolutionMonitor>(() => new ResolutionMonitor());

        public static ResolutionMonitor Instance { get { return _instance.Value; } }

        public event Action<Rectangle, Rectangle> ResolutionChangedEvent;

        private ResolutionMonitor()
        {
            SystemEvents.DisplaySettingsChanged += (s, e) =>
                ResolutionChangedEvent?.Invoke(Screen.PrimaryScreen.Bounds, Screen.PrimaryScreen.WorkingArea);
        }
    }
}
