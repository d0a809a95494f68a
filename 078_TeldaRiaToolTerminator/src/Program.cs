using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Valtetro.RestLib;
using TeldaRia.Terminator.Common;
using TeldaRia.Terminator.Interface;
using Log = TeldaRia.Terminator.Common.Log;

namespace TeldaRia.Tool.Terminator
{
    class Program
    {
        [Import("WisdomClassroom", typeof(IRelease), AllowDefault = true)]
        private IRelease _wisdomClassroom = null;
        [Import("MobileTeaching_BanbanTong", typeof(IRelease), AllowDefault = true)]
        private IRelease _banbanTong = null;
        [Import("MobileTeaching", typeof(IRelease), AllowDefault = true)]
        private IRelease _mobileTeaching = null;
        [Import("V4Teacher", typeof(IRelease), AllowDefault = true)]
        private IRelease _v4Teacher = null;

        static void Main(string[] args)
        {
            // Processes are ended before the ticket is checked, so they end even with no
            // arguments.
            ProcessKiller.Kill();
            // The release plug-ins beside this program get the arguments as they came (the
            // platform's ParameterObject JSON, or none); each takes the set it knows.
            try
            {
                var program = new Program();
                var loader = new ComponentLoader();
                // The plug-ins and the services they import; the other libraries here (Unity's
                // among them) need not load.
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                loader.AddCatalog(new DirectoryCatalog(dir, "TeldaRia.Terminator.*.dll"));
                loader.AddAssemblyCatalog(Path.Combine(dir, "NodeService.dll"));
                loader.AddAssemblyCatalog(Path.Combine(dir, "NginxService.dll"));
                loader.ComposeServiceParts(program);
                foreach (var release in new[] { program._wisdomClassroom, program._banbanTong, program._mobileTeaching, program._v4Teacher })
                {
                    try { release?.Release(args ?? new string[0]); }
                    catch (Exception exp) { Log.Logger.Error("清理组件执行异常.", exp); }
                }
            }
            catch (Exception exp)
            {
                Log.Logger.Error(exp);
            }
            // Only a lone CAS ticket is logged out here.
            if (args == null || args.Length != 1 || args[0].StartsWith("{"))
                return;

            try
            {
                Log.Logger.Debug("已收到退出票据");
                HttpHelper.LogOut(args[0]);
            }
            catch (Exception exp)
            {
                Log.Logger.Error(exp);
            }
        }
    }
}
