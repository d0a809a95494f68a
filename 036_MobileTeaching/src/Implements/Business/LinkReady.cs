/*
 * Builds the payload for the pairing QR code. It gathers the local IP addresses, the teacher id
 * and class name from the start parameters, and two service ports from app settings. It stores
 * them in the static QrInformation and returns them as JSON. QrCodeString is the only public entry
 * and runs this whole chain on every call.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Reflection;
using MobileTeaching.Interfaces.Business;
using Newtonsoft.Json;
using TeldaRia.Core.Common;

namespace MobileTeaching.Implements.Business
{
    public class LinkReady : ILinkReady
    {
        /// <summary>
        /// Holds the result of the latest QrCodeString call and is shared by all instances; it is
        /// null until the first call and is replaced, not updated, by each later call.
        /// </summary>
        public static QrInfo QrInformation { get; private set; }
        private void LoadComponent()
        {
            // Assembly.Load throws if the PortDetection assembly cannot be found, which aborts
            // GetQrCodeString before any QrInfo is built; a new container is created on every
            // call.
            var container1 = new CompositionContainer(new AssemblyCatalog(Assembly.Load("PortDetection")));
            AttributedModelServices.ComposeParts(container1, this);
        }




        private string GetQrCodeString()
        {
            LoadComponent();
            var list = IpAddressHelper.GetValidIPAddress();

            // Assigned before DetectPort so the stored static object and the serialized one are
            // the same instance, both carrying the ports.
            QrInformation =
                new QrInfo() { IPList = list.ToArray(), RdmNO = GlobalVariant.StartParameter.TeacherId,
                    Remark = GlobalVariant.StartParameter.ClassName };
            DetectPort(QrInformation);
            // Json.NET writes the properties in declared order under their declared names, e.g.
            // "StrokeSyncPort":0,"AnalogMousePort":0 when neither setting exists.
            return JsonConvert.SerializeObject(QrInformation);
        }
        /// <summary>
        /// A missing or non-numeric setting yields port 0. Each setting is read into the property
        /// of the same meaning.
        /// </summary>
        private void DetectPort(QrInfo qi)
        {
            var analogMouseEventServicePort = ConfigurationManager.AppSettings.Get("AnalogMouseEventServicePort");
            int analogMousePort;
            int.TryParse(analogMouseEventServicePort, out analogMousePort);
            qi.AnalogMousePort = analogMousePort;
            var strokeSyncServicePort = ConfigurationManager.AppSettings.Get("StrokeSyncServicePort");
            int strokeSyncPort;
            int.TryParse(strokeSyncServicePort, out strokeSyncPort);
            qi.StrokeSyncPort = strokeSyncPort;
        }
        public string QrCodeString()
        {
            return GetQrCodeString();
        }



        /// <summary>
        /// Shape of the QR payload; each property name becomes a JSON key, so renaming one changes
        /// what the scanning client receives.
        /// </summary>
        public class QrInfo
        {
            public string[] IPList { get; set; }
            public string RdmNO { get; set; }
            public string Remark { get; set; }
            public int StrokeSyncPort { get; set; }
            public int AnalogMousePort { get; set; }




        }
    }
}
