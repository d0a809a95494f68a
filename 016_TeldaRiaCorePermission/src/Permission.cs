/*
 * Builds the list of imported menu view models the current user may see, each paired with its
 * permission entry. GetMenus parses a JSON permission tree, or loads an embedded default tree and
 * drops the "RenJiao" menu when access to app "22" is refused, and marks every top-level entry as
 * a root. The tree is then walked depth-first, and each entry whose Name equals an imported menu's
 * Name metadata is appended to resultList. resultList is an instance field that GetMenus appends
 * to and returns, so a second call adds to what the first one left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Ninject;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model.Permission;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.Core.Permission
{
    /// <summary>
    ///     权限控制实现
    /// </summary>
    [Export(typeof (IPermission))]
    public class Permission : IPermission
    {
        /// <summary>
        /// Filled by MEF ImportMany; matching on Metadata.Name does not construct a view model,
        /// since only Lazy.Value would.
        /// </summary>
        [ImportMany(typeof (IMenuViewModel))]
        private List<Lazy<IMenuViewModel, INameMetadata>> _rootMenus { get; set; }

        private readonly List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> resultList =
            new List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>>();

        /// <summary>
        ///     获得权限菜单实例
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> GetMenus(string jsonPermission)
        {
            var serverPermission = GetServerPermission(jsonPermission);
            FillMenuViewModelAndPermission(serverPermission);
            return resultList;
        }

        private void FillMenuViewModelAndPermission(IEnumerable<MenuPermission> serverPermission)
        {
            foreach (var permission in serverPermission)
            {
                // Takes the first import with that name; a permission with no matching import adds
                // nothing, but its SubMenus are still walked below.
                var menu = _rootMenus.FirstOrDefault(tuple => tuple.Metadata.Name == permission.Name);
                if (menu != null)
                {
                    resultList.Add(new Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>(
                        menu, permission));
                }

                if (permission.SubMenus != null)
                {
                    // Sub-entries are matched against the same flat import list, so a parent is
                    // added before its children.
                    FillMenuViewModelAndPermission(permission.SubMenus);
                }
            }
        }

        /// <summary>
        /// Pairs every import with every top-level permission of equal Name, in import order;
        /// unlike FillMenuViewModelAndPermission it does not descend into SubMenus.
        /// </summary>
        private IEnumerable<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> FilterByServerPermission(
            IEnumerable<MenuPermission> serverPermission)
        {
            return _rootMenus.SelectMany(r => serverPermission, (r, p) => new {r, p})
                .Where(m => m.r.Metadata.Name == m.p.Name)
                .Select(m => new Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>(m.r, m.p));
        }

        private IEnumerable<MenuPermission> GetServerPermission(string jsonPermission)
        {
            List<MenuPermission> result = null;
            // The embedded default tree is used for null or empty JSON, and only that tree gets
            // the RenJiao filter; server JSON is used as sent.
            if (string.IsNullOrEmpty(jsonPermission))
            {
                result = GetDefaultPermission();
                FilterRenJiao(result);
            }
            else
            {
                result = JsonConvert.DeserializeObject<List<MenuPermission>>(jsonPermission);
            }

            // Only top-level entries are flagged, because nested ones sit in SubMenus.
            result?.ForEach(item => { item.IsRootMenu = true; });
            return result;
        }

        /// <summary>
        ///     根据授权过滤人教社菜单
        /// </summary>
        /// <param name="menuList"></param>
        private void FilterRenJiao(List<MenuPermission> menuList)
        {
            // Reads "Ver" under the pep.URL open-command key in HKEY_CLASSES_ROOT; null when the
            // key or value is absent, and then "1.0" is reported below.
            Func<string> getPepAppLocalVersion = () =>
            {
                var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"pep.URL\shell\open\command");
                return key?.GetValue("Ver")?.ToString();
            };
            var uri =
                ConfigAppSettingsHelper.GetInstance()
                    .GetStringValue("services", "http://v3.appcenter.example/app_center/");
            var branch_type = ConfigAppSettingsHelper.GetInstance()
                .GetStringValue("branchType", "T_GiveLessons");

            // A new kernel is built on each call, bound to the service URI, the current user's id,
            // the branch type and the local version of app 22.
            var kernel = new StandardKernel(new AppPermission.DataModule(new Uri(uri),
                GlobalVariant.GetUser().id, branch_type,
                new[] {new AppPermission.AppVersion {appId = 22, version = getPepAppLocalVersion() ?? "1.0"}}));
            // The access object is given its app list before CanAccess is asked.
            kernel.Get<AppPermission.IAppAccess>().AppList = kernel.Get<AppPermission.IAppList>();
            if (!kernel.Get<AppPermission.IAppAccess>().CanAccess("22"))
            {
                //隐藏人教社
                var renJiaoMenu = menuList.SingleOrDefault(m => m.Name.Equals("RenJiao"));
                if (renJiaoMenu != null)
                {
                    menuList.Remove(renJiaoMenu);
                }
                else
                {
                    // Single throws when there is not exactly one "more" menu; that name is
                    // compared case-insensitively, while "RenJiao" must match exactly.
                    var otherMenu = menuList.Single(m => m.Name.Equals("more", StringComparison.CurrentCultureIgnoreCase));
                    renJiaoMenu = otherMenu.SubMenus.SingleOrDefault(m => m.Name.Equals("RenJiao"));
                    if (renJiaoMenu != null)
                    {
                        // The sub-menus are copied to a list, the entry removed and the list
                        // assigned back, rather than changing SubMenus in place.
                        var subMenus = otherMenu.SubMenus.ToList();
                        subMenus.Remove(renJiaoMenu);
                        otherMenu.SubMenus = subMenus;
                    }
                }
            }
            else
            {
                // Stores the first app-22 record's Ext3 as "pep"; an AppAction of 3 also sets
                // "pep_forced_updating".
                foreach (AppPermission.AppModel item in kernel.Get<AppPermission.IAppList>().GetApps().data)
                {
                    if (item.AppId.Equals("22"))
                    {
                        GlobalVariant.SetValue<string>("pep", item.Ext3);
                        if (item.AppAction == 3)
                        {
                            GlobalVariant.SetValue<bool>("pep_forced_updating", true);
                        }
                        break;
                    }
                }
            }
        }

        private List<MenuPermission> GetDefaultPermission()
        {
            // The resource name is the declaring type's namespace plus ".Permission.json", for
            // example "TeldaRia.Core.Permission.Permission.json". Moving the class to another
            // namespace changes this name.
            string resourceName = MethodBase.GetCurrentMethod().DeclaringType.Namespace +
                                  ".Permission.json";
            var assem = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null for a missing resource, so the StreamReader
            // constructor throws.
            StreamReader stream = new StreamReader(assem.GetManifestResourceStream(resourceName));
            return JsonConvert.DeserializeObject<List<MenuPermission>>(stream.ReadToEnd());
        }
    }
}
