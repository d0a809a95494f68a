/*
 * Holds version details. LoadVersion reads the version element of an update XML file at a relative
 * path, and sets an empty version on any error.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using SystemSettings.Common;
using static SystemSettings.Common.Log;

namespace SystemSettings.ViewModel
{
    public class UpdateVM
    {

        public string Version { get; set; }
        public string ProductType { get; set; }
        public string BranchType { get; set; }
        
        private void LoadVersion()
        {
            // A relative path resolves against the process's current directory, not the
            // executable's folder.
            string updateXmlPath = @"../../bin/updateconfig/update.xml";
            try
            {
                XElement xres = XElement.Load(updateXmlPath);
                XElement xm = xres.Element("version");
                // A missing version element makes xm null, which lands in the catch.
                this.Version = xm.Value;

            }
            catch (Exception ex)
            {
                Console.Write(ex);

                Logger.Error("ConfigService-LoadVersion:",ex);

                this.Version = "";

            }
        }
    }
}
