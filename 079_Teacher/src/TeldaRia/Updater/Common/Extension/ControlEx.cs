using System.Windows.Forms;

namespace TeldaRia.Updater.Common.Extension
{
    public static class ControlEx
    {
        /// <summary>
        /// True while the control has a window handle (created and not disposed), which Invoke
        /// needs.
        /// </summary>
        public static bool GetValidlHandle(this Control control)
        {
            return control != null && control.IsHandleCreated && !control.IsDisposed;
        }
    }
}
