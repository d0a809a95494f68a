/*
 * Exports a menu view model through MEF that ignores menu clicks and their parameters.
 */
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.App.Interaction
{
    /// <summary>
    /// Importers can select this export by its Name metadata value.
    /// </summary>
    [Export(typeof(IMenuViewModel)), ExportMetadata("Name", "Interaction")]
    public class MenuViewModel : IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
        }
    }
}
