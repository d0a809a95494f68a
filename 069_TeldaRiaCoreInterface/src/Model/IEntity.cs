namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// 数据实体
    /// </summary>
    public interface IEntity
    {
    }
}
