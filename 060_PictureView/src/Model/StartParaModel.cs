/*
 * Holds the start parameters as a single instance, created on first use. Parse fills its main
 * process id, port and image file from the first command-line argument, which it reads as Base64
 * text holding UTF-8 JSON.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace PictureView.Model
{
    public class StartParaModel
    {
        private static StartParaModel _instance;
        private static readonly byte[] SyncRoot = new byte[1];

        public static StartParaModel Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                lock (SyncRoot)
                {
                    // The null check is repeated inside the lock so that two threads that both saw
                    // null cannot create two instances.
                    return _instance ?? (_instance = new StartParaModel());
                }
            }
        }

        public int MainProcessId { get; set; }

        public int Port { get; set; }

        public String ImgFile { get; set; }

       
        public void Parse(string[] args)
        {
            // With no arguments, the properties keep their defaults.
            if (args.Length == 0)
            {
                return;
            }
            StartParaModel model = JsonConvert.DeserializeObject<StartParaModel>(Encoding.UTF8.GetString(System.Convert.FromBase64String(args[0])));
            MainProcessId = model.MainProcessId;
            Port = model.Port;
            this.ImgFile = model.ImgFile;
           
        }
    }
}
