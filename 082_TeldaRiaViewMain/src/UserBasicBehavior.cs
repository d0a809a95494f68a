/*
 * Wraps one lazily created usage-record component that MEF imports from the BasicBehaviorRecord
 * assembly. LoadComputerInfoAsync fills the component's user, app, platform, version and
 * action-folder context on a worker thread. UploadBehavior2ServerAsync chains the upload after
 * that task, so an upload requested during loading waits for it. When the component cannot be
 * loaded, both calls do nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using BasicBehaviorRecord.Interface;
using TeldaRia.Core.Common;

namespace TeldaRia.View.Main
{
    /// <summary>
    /// The teacher's usage record (011): its context is the signed-in user and this computer; it is
    /// saved locally before the program exits and uploaded, once it is set, when the toolbar loads.
    /// </summary>
    public class UserBasicBehavior
    {
        private static readonly Lazy<UserBasicBehavior> _instance = new Lazy<UserBasicBehavior>(() => new UserBasicBehavior());

        public static UserBasicBehavior Instance
        {
            get { return _instance.Value; }
        }

        [Import(typeof(IBasicBehavior), AllowDefault = true)]
        public IBasicBehavior BasicBehavior { get; set; }

        private UserBasicBehavior()
        {
            // Loading and composition errors are logged and swallowed, and BasicBehavior then
            // stays null; both async methods check for that.
            try
            {
                PartLoader.AddAssemblyCatalog(Assembly.Load("BasicBehaviorRecord"));
                PartLoader.ComposeParts(this);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("加载基础行为记录组件异常.", ex);
            }
        }

        /// <summary>
        /// Starts as a completed task, so an upload before any load runs at once; each load
        /// replaces it.
        /// </summary>
        private Task _loaded = Task.FromResult(0);

        public Task LoadComputerInfoAsync()
        {
            return _loaded = Task.Run(() =>
            {
                if (BasicBehavior == null)
                {
                    return;
                }
                BasicBehavior.UserId = GlobalVariant.GetUser().id;
                BasicBehavior.AppId = ConfigAppSettingsHelper.GetInstance().GetStringValue("branchType", "T_GiveLessons");
                BasicBehavior.RelySoft = Environment.OSVersion.Platform.ToString();
                BasicBehavior.RelySoftVersion = Environment.OSVersion.Version.ToString();
                BasicBehavior.CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                BasicBehavior.UserActionPath = Path.Combine(GlobalVariant.UserDir, "UserActions");
            });
        }

        public Task UploadBehavior2ServerAsync()
        {
            // ContinueWith runs even when the load faulted, and ?. skips the upload when no
            // component was imported.
            return _loaded.ContinueWith(t => BasicBehavior?.Upload2Server());
        }
    }
}
