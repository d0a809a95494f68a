namespace DorlaTo.Updater.Controls
{
    /// <summary>
    /// What the update dialog tells: up to date, a forced update, an update the user may decline.
    /// </summary>
    public enum UpdateType
    {
        NONE,
        COERCE,
        UNCOERCE
    }
}
