/*
 * Releases the mobile teaching component by killing processes through ProcessKiller and then
 * stopping the imported nginx service, each step guarded separately so a failure in one still lets
 * the other run.
 */
using System;
using System.ComponentModel.Composition;
using TeldaRia.Terminator.Interface;
using TeldaRia.Terminator.Common.Log;
using TeldaRia.Terminator.Common;

namespace TeldaRia.Terminator.MobileTeaching
{
        [Export("MobileTeaching", typeof(TeldaRia.Terminator.Interface.IRelease))]
        public class MobileTeachingRelease : IRelease
        {
            /// <summary>
            /// With AllowDefault false, MEF composition fails unless an INginxService export is
            /// present, so this field is filled whenever the part is composed.
            /// </summary>
            [Import(typeof(INginxService.INginxService), AllowDefault = false)]
            private INginxService.INginxService NginxService;

            public void Release(string[] args)
            {
                try
                {
                    ProcessKiller.Kill();
                }
                catch (Exception ex)
                {

                }

                try
                {
                    NginxService.Stop();
                }
                catch (Exception ex)
                {
                    Logger.Error("【退出nginx时异常】.", ex);
                }
            }
        }
}
