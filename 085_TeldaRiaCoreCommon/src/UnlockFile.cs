/*
 * Gives one lazily built UnlockFile whose constructor loads UnlockExeFile.Impl into PartLoader and
 * composes itself to fill the imported IUnlockService. It then sends that service's output, error
 * text and exceptions to the log. Unlock passes the service the Tools\Streams folder under the
 * given directory, together with that directory.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using UnlockExeFile.Interface;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// Unlocks the program's downloaded files through the UnlockExeFile service, with the streams
    /// tool in Tools\Streams.
    /// </summary>
    public class UnlockFile
    {
        private static readonly Lazy<UnlockFile> _instance = new Lazy<UnlockFile>(() => new UnlockFile());

        public static UnlockFile Instance
        {
            get { return _instance.Value; }
        }

        [Import(typeof(IUnlockService))]
        private IUnlockService _unlockService = null;

        private UnlockFile()
        {
            PartLoader.AddAssemblyCatalog(Assembly.Load("UnlockExeFile.Impl"));
            PartLoader.ComposeParts(this);
            // The handlers are attached in the single instance's constructor, so each message is
            // logged once.
            _unlockService.OutputDataReceived += data => Logger.Log.Info(data);
            _unlockService.ErrorDataReceived += data => Logger.Log.Error(data);
            _unlockService.ErrorReceived += ex => Logger.Log.Error("解锁文件异常.", ex);
        }

        public void Unlock(string mainExeDir)
        {
            _unlockService.Unlock(Path.Combine(mainExeDir, "Tools", "Streams"), mainExeDir);
        }
    }
}
