using System.Windows.Forms;

namespace CheckUpdate.Model
{
    /// <summary>
    /// getUpdatePackInfo's answer: _APP_RESULT_OPT_CODE 1 when the server could answer.
    /// </summary>
    public class CheckUpdateResult
    {
        public int _APP_RESULT_OPT_CODE { get; set; }
        public string resultMsg { get; set; }
        public UpdatePackInfo result { get; set; }
    }

    /// <summary>
    /// The package offered: appType 1 is a zip at http://appHost:appPort/appUrl.
    /// </summary>
    public class UpdatePackInfo
    {
        public bool isUpdate { get; set; }
        public bool isCoerce { get; set; }
        public string packageVersion { get; set; }
        public string description { get; set; }
        public int appType { get; set; }
        public string appHost { get; set; }
        public int appPort { get; set; }
        public string appUrl { get; set; }
    }

    /// <summary>
    /// The user's answer to the update dialog and the answer it was shown for.
    /// </summary>
    public class UpdateSelect
    {
        public DialogResult select;
        public CheckUpdateResult result;
    }
}
