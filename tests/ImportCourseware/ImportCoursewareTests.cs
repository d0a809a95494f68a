using System.IO;
using Newtonsoft.Json;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.ViewModel;
using Xunit;
using StartParameter = TeldaRia.App.ImportCourseware.Model.StartParameter;

namespace TeldaRia.Tests.ImportCourseware
{
    [Collection("Data")]
    public class ImportCoursewareTests
    {
        private class Menu : TeldaRia.App.ImportCourseware.MenuViewModel
        {
            public string Argument() => GetParameter();
        }

        [Fact]
        public void MenuArgumentIsTheStartParameterTheProgramReads()
        {
            string oldRoot = GlobalVariant.Root;
            GlobalVariant.Root = Path.GetTempPath();
            try
            {
                var menu = new Menu();
                menu.MenuClick(MenuState.Off, "root", "menus", "{}", 4242);
                // The command line drops the outer quotes; App.OnStartup parses the rest.
                var p = JsonConvert.DeserializeObject<StartParameter>(menu.Argument().Trim('"'));
                Assert.Equal("4242", p.MainProcessId);
                Assert.Equal(Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "WhiteBoard", "TeldaRia.App.WhiteBoard.exe"), p.WhiteBoardFileFullName);
                Assert.StartsWith(Path.GetTempPath(), p.ImageSaveToDir);
            }
            finally { GlobalVariant.Root = oldRoot; }
        }
    }
}
