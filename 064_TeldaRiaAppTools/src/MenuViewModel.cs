/*
 * Exports a menu view model named Tools whose click handler does nothing, whatever the state or
 * parameters.
 */
using TeldaRia.Core.Interface.ViewModel;
using System.ComponentModel.Composition;

namespace TeldaRia.App.Tools
{
    [Export(typeof (IMenuViewModel))]
    [ExportMetadata("Name", "Tools")]
    public class MenuViewModel : IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {

        }
    }
}
