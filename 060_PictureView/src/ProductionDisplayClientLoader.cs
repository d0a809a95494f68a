using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using IRemoteControl;

namespace PictureView
{
    /// <summary>
    /// The production display and stroke clients (038 RemoteControl, loaded by name) through
    /// which the viewer reports to node; both stay null when that fails.
    /// </summary>
    class ProductionDisplayClientLoader
    {
        private static readonly Lazy<ProductionDisplayClientLoader> _instance = new Lazy<ProductionDisplayClientLoader>(() => new ProductionDisplayClientLoader());

        public static ProductionDisplayClientLoader Instance
        {
            get { return _instance.Value; }
        }

        [Import(typeof(IProductionDisplayClient))]
        public IProductionDisplayClient ProductionDisplayClient { get; set; }

        [Import(typeof(IStrokeControlClient))]
        public IStrokeControlClient StrokeControlClient { get; set; }

        private ProductionDisplayClientLoader()
        {
            try
            {
                new CompositionContainer(new AssemblyCatalog(Assembly.Load("RemoteControl"))).ComposeParts(this);
            }
            catch (Exception e)
            {
                TeldaRia.Log.Log.Logger.Error("加载RemoteControl组件异常.作品展示将不能通知遥控器.", e);
            }
        }
    }
}
