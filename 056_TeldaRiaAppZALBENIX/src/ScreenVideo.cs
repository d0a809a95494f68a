using System.ComponentModel.Composition;
using System.IO;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.ViewModel;
using StateManager.Interface.Model;
namespace TeldaRia.App.ZALBENIX
{
    [Export(typeof(IScreenVideo)), Export(typeof(IMenuViewModel)), ExportMetadata("Name", "ScreenBroadcast")]
    public class ScreenVideo : SwitchBase, IScreenVideo
    {
        public override bool Operator(bool ison)
        {
            var param = new TeldaRia.Core.Interface.Model.ScreenBroadcast
            {
                on = ison
            };
            if (ison)
            {
                // The encoder path is only sent when starting; stopping sends just the flag.
                param.ffmpeg = Path.Combine(GlobalVariant.BinDir, "3part", "ffmpeg.exe");
                param.vlc = "";
                this.UploadAction("ScreenBroadcast", "屏幕广播");
            }
            return this.Post(param);
        }

        public void MenuClick(MenuState state, params object[] parameters)
        {
            // An unset flag with an unchecked menu is stored as false without posting; a click
            // matching the stored state returns early, so repeats post nothing.
            var isChecked = GlobalVariant.GetValue<bool?>("ScreenBroadcast");
            var isOn = state == MenuState.On;
            if (!isChecked.HasValue && !isOn)
            {
                GlobalVariant.SetValue("ScreenBroadcast", false);
                return;
            }

            if (isChecked == isOn)
                return;


            // The flag is stored before the post and kept even if the post fails.
            GlobalVariant.SetValue("ScreenBroadcast", isOn);
            this.Operator(isOn);
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
            {
                Key = "ScreenBroadcast",

                SyncInfo = new SyncInfo
                {
                    Selected = isOn
                }
            });
        }
    }
}
