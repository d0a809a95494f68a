/*
 * Shuts down a classroom session from command-line arguments. GetParameterObject parses the first
 * argument as JSON. When that succeeds, Release calls the optional Zalbenix release with host and
 * uid, then invokes ProcessKiller, then stops the node service if one was imported. Missing or
 * unparsable input makes Release do nothing.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.Composition;
using TeldaRia.Terminator.Common;
using TeldaRia.Terminator.Common.Log;
using TeldaRia.Terminator.Interface;
using TeldaRia.Terminator.WisdomClassroom.Model;
namespace TeldaRia.Terminator.WisdomClassroom
{
    [Export("WisdomClassroom", typeof(IRelease))]
    public class WisdomClassroomRelease : IRelease
    {
        /// <summary>
        /// AllowDefault leaves this null when no "Zalbenix" export exists, which the null-conditional
        /// call below relies on.
        /// </summary>
        [Import("Zalbenix", typeof(IRelease), AllowDefault = true)]
        private IRelease _zalbenix = null;

        /// <summary>
        /// This import is also optional; when it is absent, the final StopNodeService step is
        /// skipped.
        /// </summary>
        [Import(typeof(INodeService.INodeService), AllowDefault = true)]
        private INodeService.INodeService _nodeService = null;

        public void Release(string[] args)
        {
            var parameterObject = GetParameterObject(args);

            if (parameterObject != null)
            {
                Logger.Info("准备关闭互联课堂.");

                _zalbenix?.Release(new[] { parameterObject.Host, parameterObject.Uid });

                Logger.Info("已调用关闭互联课堂.");

                // A null or empty id list falls back to the parameterless Kill instead of passing
                // an empty array.
                if (parameterObject.ProcessIds == null || parameterObject.ProcessIds.Length == 0)
                {
                    ProcessKiller.Kill();
                }
                else
                {
                    ProcessKiller.Kill(parameterObject.ProcessIds);
                }

                _nodeService?.StopNodeService();
            }
        }

        private ParameterObject GetParameterObject(string[] args)
        {
            // Only args[0] is read, and any further arguments are ignored.
            if (args.Length < 1)
            {
                return null;
            }

            Logger.Debug($"收到PC授课端传入参数:{args[0]}");

            // Malformed JSON yields null, so Release skips every shutdown step instead of
            // throwing.
            try
            {
                return JsonConvert.DeserializeObject<ParameterObject>(args[0]);
            }
            catch (Exception)
            {
                return null;
            }


        }


    }
}
