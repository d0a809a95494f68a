using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Interface.Model.Permission;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 权限接口
    /// </summary>
    public interface IPermission
    {
        /// <summary>
        /// 解析权限菜单
        /// </summary>
        /// <returns></returns>
        IEnumerable<Tuple<Lazy<IMenuViewModel,INameMetadata>, MenuPermission>> GetMenus(string jsonPermission);

    }
}
