using System.ComponentModel.Composition;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.ViewModel;
using StateManager.Interface.Model;

namespace TeldaRia.App.ZALBENIX
{
    [Export(typeof(ILockScreen)), Export(typeof(IMenuViewModel)), ExportMetadata("Name", "LockScreen")]
    public class LockScreen : SwitchBase, ILockScreen
    {
        public override bool Operator(bool ison)
        {
            var param = new TeldaRia.Core.Interface.Model.LockScreen
            {
                on = ison
            };
            // Menu state is updated before posting, so the button shows the requested state even
            // when the post fails.
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
            {
                Key = "LockScreen",
                SyncInfo = new SyncInfo
                {
                    Selected = ison
                }
            });
            // Only locking is recorded as a teacher action; unlocking is not.
            if (ison)
            {
                this.UploadAction("LockScreen", "锁屏");
            }
            return this.Post(param);
        }

        public void MenuClick(MenuState state, params object[] parameters)
        {
            this.Operator(state == MenuState.On);
        }
    }
}
