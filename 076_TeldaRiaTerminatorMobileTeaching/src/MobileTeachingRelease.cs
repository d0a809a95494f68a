/*
 * Shuts down the mobile teaching services when the host calls this MEF-exported release: it kills
 * processes through the shared killer, then stops Node, then Nginx. Each step has its own try
 * block, so a failure in one step still lets the later steps run.
 */
using TeldaRia.Terminator.Interface;
using System;
using TeldaRia.Terminator.Common.Log;
using System.ComponentModel.Composition;
using INodeService;
using INginxService;

namespace TeldaRia.Terminator.MobileTeaching_BanbanTong
{
    [Export("MobileTeaching_BanbanTong", typeof(IRelease))]
    public class MobileTeachingRelease : IRelease
    {
        /// <summary>
        /// With AllowDefault set to true, MEF leaves this field null when no Node service is
        /// exported. The call below then throws, and that exception is caught and logged.
        /// </summary>
        [Import(typeof(INodeService.INodeService), AllowDefault = true)]
        private INodeService.INodeService NodeService;

        [Import(typeof(INginxService.INginxService), AllowDefault = false)]
        private INginxService.INginxService NginxService;

        public void Release(string[] args)
        {
            try
            {
                Common.ProcessKiller.Kill();
            }
            catch (Exception) { }

            try
            {
                NodeService.StopNodeService();
            }
            catch (Exception e)
            {
                Logger.Error("【退出node时异常】.", e);
            }

            try
            {
                NginxService.Stop();
            }
            catch (Exception e)
            {
                Logger.Error("【退出nginx时异常】.", e);
            }
        }
    }
}
