/*
 * Checks the settings program's start argument and that settings it saves are read by the
 * platform's loader. The save writes a jdb folder beside the test binaries; the test copies it
 * into the install-tree path under a temporary GlobalVariant.Root, then reads it through
 * SettingsLoaderHelper. Root and both folders are restored or removed in finally.
 */
using System;
using System.IO;
using SystemSettings.Models;
using SystemSettings.ViewModel;
using TeldaRia.Core.Common;
using Xunit;

namespace TeldaRia.Tests.Settings
{
    /// <summary>The settings program writes its jdb beside itself; the platform reads it from Root\Plugins\Menus\Settings.</summary>
    [Collection("Data")]
    public class SettingsTests
    {
        [Fact]
        public void StartArgumentOfTheSettingsMenuFillsAppModel()
        {
            // Fields are split on '$': version, the quoted main program path with its quotes
            // removed, then the process id; the fourth field is not checked.
            AppModel.Load("3.1.0$'/opt/teldaria/TeldaRia.Core.Platform.exe'$4242$default");
            Assert.Equal("3.1.0", AppModel.Version);
            Assert.Equal("/opt/teldaria/TeldaRia.Core.Platform.exe", AppModel.MainAppPath);
            Assert.Equal(4242, AppModel.MainProcessId);
        }

        [Fact]
        public void SavedSettingsAreReadBackBySettingsLoader()
        {
            // GlobalVariant.Root is static, so the old value is kept and restored in the finally
            // block.
            string oldRoot = GlobalVariant.Root, root = Path.Combine(Path.GetTempPath(), "teldaria-settings-" + Guid.NewGuid().ToString("N"));
            // The folder the view model writes beside the test binaries, removed afterwards.
            string db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", "SystemSettingsDb");
            try
            {
                GlobalVariant.Root = root;
                new SystemSettingsVM().SaveData(new SystemSettingsModel { UseAppSoundInput = true, MobileTeachingStartWithWisdomClassroom = true });
                SystemSettingsModel model;
                new SystemSettingsVM().GetData(out model);
                Assert.True(model.UseAppSoundInput);
                // The install tree: the settings program's folder is Root\Plugins\Menus\Settings.
                string installed = Path.Combine(root, "Plugins", "Menus", "Settings", "db", "SystemSettingsDb");
                Directory.CreateDirectory(installed);
                // File.Copy would throw if a file of that name were already in the target folder.
                foreach (var file in Directory.GetFiles(db))
                    File.Copy(file, Path.Combine(installed, Path.GetFileName(file)));
                // Read only after the copy, so the files are in place under Root.
                var loader = SettingsLoaderHelper.Instance.SettingsLoader.Value;
                Assert.True(loader.GetValue<bool>("UseAppSoundInput"));
                Assert.True(loader.GetValue<bool>("MobileTeachingStartWithWisdomClassroom"));
                // Never set in the saved model, so it reads false.
                Assert.False(loader.GetValue<bool>("UsePCSoundInput"));
            }
            finally
            {
                GlobalVariant.Root = oldRoot;
                Directory.Delete(db, true);
                Directory.Delete(root, true);
            }
        }
    }
}
