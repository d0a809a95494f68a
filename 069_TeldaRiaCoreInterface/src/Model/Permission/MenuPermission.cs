using System.Collections.Generic;
using System.Windows.Forms;

namespace TeldaRia.Core.Interface.Model.Permission
{
    /// <summary>
    /// 菜单权限
    /// </summary>
    public class MenuPermission
    {
        /// <summary>
        /// 菜单名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 菜单是否可用
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// 菜单显示名
        /// </summary>
        public string Display { get; set; }
        /// <summary>
        /// 菜单选中的显示项
        /// </summary>
        public string CheckedDisplay { get; set; }
        /// <summary>
        /// 菜单是一级菜单
        /// </summary>
        public bool IsRootMenu { get; set; }
        /// <summary>
        /// 子菜单列表
        /// </summary>
        public IEnumerable<MenuPermission> SubMenus { get; set; }
    }
}
