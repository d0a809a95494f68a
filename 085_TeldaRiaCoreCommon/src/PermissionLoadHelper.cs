/*
 * Provides one lazily created helper that imports the permission component through PartLoader on a
 * worker thread and checks the registry for the KB2468871 update. LoadPermissionModuleAsync logs
 * and swallows composition errors, so PermissionCom stays null when no part was found or loading
 * failed. Callers must check for null after awaiting the load.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Microsoft.Win32;
using TeldaRia.Core.Interface;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// Loads the permission module (the menu list) from the composed plug-ins.
    /// </summary>
    public class PermissionLoadHelper
    {
        private static readonly Lazy<PermissionLoadHelper> _instance = new Lazy<PermissionLoadHelper>(() => new PermissionLoadHelper());

        public static PermissionLoadHelper Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// AllowDefault lets composition succeed without an IPermission export, leaving the
        /// property null.
        /// </summary>
        [Import(typeof(IPermission), AllowDefault = true)]
        public IPermission PermissionCom { get; set; }

        public Task LoadPermissionModuleAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    PartLoader.ComposeParts(this);
                    Logger.Log.Info("权限模块已加载");
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("加载权限模块异常.", ex);
                }
            });
        }

        /// <summary>
        /// 是否已安装补丁KB2468871.
        /// </summary>
        public bool IsKb2468871Installed()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Updates\Microsoft .NET Framework 4 Extended\KB2468871"))
            {
                // Only the key's existence is checked; its values are not read.
                return key != null;
            }
        }
    }
}
