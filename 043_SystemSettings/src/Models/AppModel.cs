/*
 * Process-wide values shared by the window, pages and view models: the main process id, version
 * text and main program path.
 */
using System;

namespace SystemSettings.Models
{
    public static partial class AppModel
    {
        public static int MainProcessId { get; set; }
        public static string Version { get; set; }

        public static string MainAppPath { get; set; }
    }
}
