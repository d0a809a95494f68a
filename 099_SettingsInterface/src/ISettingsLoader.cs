namespace Settings.Interface
{
    /// <summary>
    /// 配置信息加载器: reads the values the settings program saved.
    /// </summary>
    public interface ISettingsLoader
    {
        T GetValue<T>(string key);
    }
}
