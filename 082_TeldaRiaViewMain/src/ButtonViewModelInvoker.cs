using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model.Permission;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.View.Main
{
    /// <summary>
    /// Passes a toolbar button's clicks to the menu plug-in paired with it: the toolbar calls
    /// OnMenuClick when a button is checked and again when it is unchecked, so the clicks of one
    /// button alternate On and Off. The parameters are 1.RootPath 2.MenusPath 3.LoginInfoJson
    /// 4.MainProcessId.
    /// </summary>
    public class ButtonViewModelInvoker
    {
        private readonly List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> _menus;
        private readonly HashSet<string> _checked = new HashSet<string>();

        public ButtonViewModelInvoker(List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> menus)
        {
            _menus = menus;
        }

        public bool OnMenuClick(string name)
        {
            var menu = _menus.FirstOrDefault(m => m.Item2.Name == name);
            if (menu == null)
            {
                return false;
            }
            var state = _checked.Add(name) ? MenuState.On : MenuState.Off;
            if (state == MenuState.Off)
            {
                _checked.Remove(name);
            }
            try
            {
                menu.Item1.Value.MenuClick(state, GlobalVariant.Root, GlobalVariant.MenusDir,
                    JsonConvert.SerializeObject(GlobalVariant.GetUser()),
                    GlobalVariant.GetValue<int>(GlobalObjDefine.MainProcessId).ToString());
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("菜单:" + name + "的点击事件执行异常.", ex);
                return false;
            }
        }
    }
}
