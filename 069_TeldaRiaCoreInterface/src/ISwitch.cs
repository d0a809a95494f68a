namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 操作接口：如开启关闭
    /// </summary>
    public interface ISwitch
    {
        /// <summary>
        /// 具体操作
        /// </summary>
        /// <param name="ison">开启/关闭</param>
        /// <returns>成功/失败</returns>
        bool Operator(bool ison);
    }
}
