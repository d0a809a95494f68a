using System.Drawing;
using TeldaRia.Core.Common;

namespace TeldaRia.Core.Styles
{
    /// <summary>
    /// Colours of the WinForms windows: a setting of the app config (an HTML colour) by its key,
    /// else the given colour.
    /// </summary>
    public class WinStylesHelper
    {
        public Color GetValue(string key, Color defaultValue)
        {
            var value = ConfigAppSettingsHelper.GetInstance().GetStringValue(key, "");
            return string.IsNullOrEmpty(value) ? defaultValue : ColorTranslator.FromHtml(value);
        }
    }
}
