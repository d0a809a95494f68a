/*
 * Marks a menu class for MEF export under the IMenuViewModel contract; as a metadata attribute it
 * also publishes Name and Version as export metadata. IPermission.GetMenus returns such exports as
 * Lazy<IMenuViewModel, INameMetadata>, and that metadata view reads Name.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.Core.Interface.Model.Permission
{
    /// <summary>
    /// 菜单
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class MenuMetadataAttribute : ExportAttribute, INameMetadata
    {
        public MenuMetadataAttribute(string name)
            : base(typeof(IMenuViewModel))
        {
            this.Name = name;
        }
        /// <summary>
        /// 菜单名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }
    }
}
