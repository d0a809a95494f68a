/*
 * Provides a menu view model that MEF composition can discover and import.
 */
using TeldaRia.Core.Interface.ViewModel;
using System.ComponentModel.Composition;

namespace TeldaRia.App.More
{
    /// <summary>
    /// Importers of IMenuViewModel can pick this export by its "Name" metadata value, "More".
    /// </summary>
    [Export(typeof(IMenuViewModel)), ExportMetadata("Name", "More")]
    public class MoreMenuViewModel : IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
        }
    }
}
