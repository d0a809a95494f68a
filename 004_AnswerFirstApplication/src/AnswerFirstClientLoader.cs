/*
 * Lazily creates one loader that uses MEF to get an IAnswerFirstClient from
 * Plugins\RemoteControl.dll, and exposes a remote-control Id. If the plugin file is missing or
 * composition throws, the error is logged and AnswerFirstClient stays null. App.OnExit and
 * ReStartCommand treat that null as the cue to post over HTTP themselves.
 */
using IRemoteControl;
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using AnswerFirst.Application.ViewModel;

namespace AnswerFirst.Application
{
    class AnswerFirstClientLoader
    {
        private static readonly object AyncRoot = new object();
        private static AnswerFirstClientLoader _instance;

        public static AnswerFirstClientLoader Instance
        {
            get
            {
                // Double-checked locking: the unlocked read skips the lock once the loader exists,
                // and the second null check under AyncRoot stops two threads that both saw null
                // from each building one.
                if (_instance != null)
                {
                    return _instance;
                }
                lock (AyncRoot)
                {
                    return _instance ?? (_instance = new AnswerFirstClientLoader());
                }
            }
        }

        [Import(typeof(IAnswerFirstClient))]
        public IAnswerFirstClient AnswerFirstClient { get; set; }

        /// <summary>
        /// Evaluated once, when this class's static fields are initialized, so it only sees
        /// RemoteParameter if App.OnStartup set it first; otherwise it is a GUID written as 32 hex
        /// digits without hyphens.
        /// </summary>
        public static string Id { get; set; } = String.IsNullOrEmpty(AnswerFirstViewModel.RemoteParameter)
            ? Guid.NewGuid().ToString("N")
            : AnswerFirstViewModel.RemoteParameter; //遥控Id

        private AnswerFirstClientLoader()
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Plugins","RemoteControl.dll");
                if (File.Exists(filePath))
                {
                    CompositionContainer container = new CompositionContainer(new AssemblyCatalog(Assembly.LoadFile(filePath)));
                    // Fills the [Import] AnswerFirstClient property from the plugin's exports.
                    container.ComposeParts(this);
                }
                else
                {
                    Log.Logger.Error(string.Format("文件{0}不存在.将会导致抢答功能不能被遥控.",filePath));
                }
            }
            catch (Exception e)
            {
                Log.Logger.Error("AnswerFirstClientLoader构造函数执行时异常.",e);
            }
        }
    }
}
