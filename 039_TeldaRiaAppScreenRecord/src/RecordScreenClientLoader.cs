using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using IRemoteControl;

namespace TeldaRia.App.ScreenRecord
{
    /// <summary>
    /// Composes IRecordScreenClient from Plugins\RemoteControl.dll (as 004's AnswerFirstClientLoader
    /// does); RecordScreenClient stays null when that fails.
    /// </summary>
    class RecordScreenClientLoader
    {
        /// <summary>
        /// Lazy's default mode runs the constructor only once, even under concurrent first calls.
        /// </summary>
        private static readonly Lazy<RecordScreenClientLoader> _instance = new Lazy<RecordScreenClientLoader>(() => new RecordScreenClientLoader());

        public static RecordScreenClientLoader Instance
        {
            get { return _instance.Value; }
        }

        [Import(typeof(IRecordScreenClient))]
        public IRecordScreenClient RecordScreenClient { get; set; }

        private RecordScreenClientLoader()
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "RemoteControl.dll");
                // No existence check; a missing file throws, is logged, and leaves the client
                // null.
                new CompositionContainer(new AssemblyCatalog(Assembly.LoadFile(filePath))).ComposeParts(this);
            }
            catch (Exception e)
            {
                App.Log.Error("RecordScreenClientLoader构造函数执行时异常.录屏将不能被遥控.", e);
            }
        }
    }
}
