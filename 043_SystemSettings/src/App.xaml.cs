using System.Windows;
using SystemSettings.Models;

namespace SystemSettings
{
    /// <summary>
    /// Started by the Settings menu with one argument, version$"main exe path"$main pid$skin.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // A path with spaces may arrive split over several arguments.
            AppModel.Load(string.Join(" ", e.Args));
            base.OnStartup(e);
        }
    }
}
