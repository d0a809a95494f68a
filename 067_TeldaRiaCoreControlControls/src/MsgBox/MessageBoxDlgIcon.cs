namespace TeldaRia.Core.Control.Controls.MsgBox
{
    /// <summary>
    /// Icon of a MessageBoxDlg, named as the WinForms MessageBoxIcon (Warning is its Exclamation,
    /// Asterisk its Information); OK is the check mark.
    /// </summary>
    public enum MessageBoxDlgIcon
    {
        Error,
        Warning,
        Question,
        Asterisk,
        OK
    }
}
