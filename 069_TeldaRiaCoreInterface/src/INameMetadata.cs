using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 菜单的元数据接口
    /// </summary>
    public interface INameMetadata
    {
        /// <summary>
        /// 菜单名
        /// </summary>
        string Name { get; }
    }
}
