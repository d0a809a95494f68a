/*
 * Holds transfer server settings and converts them to and from XML. GetXml writes one FtpServerInf
 * element with each setting as an attribute, and the static GetXml wraps several such elements in
 * an FtpServerInfList root. ParsFromXml reads one element back and swallows any error, while
 * ParsFromFtpServerInfListXml builds a new instance for each child element and lets errors reach
 * the caller. TransTp is written under the attribute name IsFtp and is read back from TransTp or
 * from IsFtp. NetDevice is a separate flat record of device and server fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TeldaRia.Core.Interface.Model.UserBehavior
{
    public class FtpServerInf : ICloneable
    {
        /// <summary>
        /// ftp配置模型
        /// </summary>
        public FtpServerInf()
        {
            this.Remotefilename = "";
            this.FtpUsername = "ftp_user";
            this.FtpPassword = "<FTP_PASSWORD>";
            this.FtpHost = "";
            // 21 is the usual FTP control port, and GetXml writes the value unchanged, so a
            // freshly built instance serializes port 21.
            this.FtpHostPort = 21;
            this.Key = "";
            // Convert.ToString(0) gives "0", which the TransTp comment calls ftp mode.
            this.TransTp = System.Convert.ToString(0);
            Bucket = "";
        }
        /// <summary>
        /// FTP主机名。
        /// </summary>
        public string FtpHost { get; set; }
        /// <summary>
        /// FTP主机的端口号。如果使用ftp默认端口号，此端口号可以设为0。
        /// </summary>
        public int FtpHostPort { get; set; }
        /// <summary>
        /// 远程FTP服务器认证时的用户名。
        /// </summary>
        public string FtpUsername { get; set; }
        /// <summary>
        /// 远程FTP服务器认证时的密码。
        /// </summary>
        public string FtpPassword { get; set; }
        /// <summary>
        /// 远程文件名。
        /// </summary>
        public string Remotefilename { get; set; }

        /// <summary>
        /// Key and Bucket are optional when reading; if their attributes are absent,
        /// ParsFromXElement keeps the constructor's empty-string defaults.
        /// </summary>
        public string Key { get; set; }
        public string Bucket { get; set; }
      
        /// <summary>
        /// 传输模式 ：0 ---> 表示ftp; 1 ---> 阿里云传输模式
        /// </summary>
        public string TransTp { get; set; }

        /// <summary>
        /// Serializes this instance alone; null strings become empty attributes, so after a round
        /// trip through ParsFromXml they come back as empty strings, not nulls.
        /// </summary>
        public string GetXml()
        {
            return GetXElement().ToString();
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy; every member is a string or an int, so setting
        /// properties on the copy leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        private XElement GetXElement()
        {

            // The attribute names match the ones ParsFromXElement reads, except TransTp, which is
            // written as IsFtp; the reader accepts either name.
            return new XElement("FtpServerInf" 
                ,new XAttribute("FtpHost" ,this.FtpHost ==null ? "" : this.FtpHost)
                ,new XAttribute("FtpHostPort",this.FtpHostPort)
                ,new XAttribute("FtpPassword" ,this.FtpPassword ==null ? "" : this.FtpPassword)
                ,new XAttribute("Remotefilename",this.Remotefilename ==null ? "" : this.Remotefilename)
                ,new XAttribute("FtpUsername" ,this.FtpUsername==null ? "" : this.FtpUsername)
                ,new XAttribute("Key",this.Key ==null ?"" :this.Key)
                ,new XAttribute("IsFtp",this.TransTp==null?"":this.TransTp)
                 ,new XAttribute("Bucket",this.Bucket==null?"":this.Bucket)
               );


            


        }

        public void ParsFromXml(string xml)
        {
            // Only the exact empty string returns early; a null reaches XElement.Parse, which
            // throws, and the catch below absorbs that.
            if (xml == "")
            {
                return;
            }
            // Every failure is swallowed, including malformed XML and a missing required
            // attribute. Properties are assigned one at a time, so a failure part way leaves the
            // earlier ones updated. For example, FtpHostPort="abc" keeps the new FtpHost but
            // leaves the other fields as they were.
            try
            {
                XElement xe = XElement.Parse(xml);
                ParsFromXElement(xe);
            }
            catch (Exception ex)
            {
            }

        }

        private void ParsFromXElement(XElement xe)
        {
            // FtpHost, FtpHostPort, FtpPassword, FtpUsername and Remotefilename are required; if
            // one is missing, attr is null and attr.Value throws NullReferenceException.
            XAttribute attr = xe.Attribute("FtpHost");
            this.FtpHost = attr.Value;

            attr = xe.Attribute("FtpHostPort");
            // int.Parse throws FormatException for a non-numeric value and OverflowException for a
            // value outside the Int32 range.
            this.FtpHostPort = int.Parse(attr.Value);

            attr = xe.Attribute("FtpPassword");
            this.FtpPassword = attr.Value;

            attr = xe.Attribute("FtpUsername");
            this.FtpUsername = attr.Value;

            attr = xe.Attribute("Remotefilename");
            this.Remotefilename = attr.Value;

            attr = xe.Attribute("Key");
            if (attr != null)
            {
                this.Key = attr.Value;
            }
            // TransTp wins when both names are present; GetXElement writes only IsFtp, so this
            // class's own output is read through the fallback.
            attr = xe.Attribute("TransTp") ?? xe.Attribute("IsFtp");
            if (attr != null)
            {
                this.TransTp = attr.Value;
            }
            attr = xe.Attribute("Bucket");
            if (attr != null)
            {
                this.Bucket = attr.Value;
            }
          

        }

        /// <summary>
        /// Each instance's element goes under one FtpServerInfList root; an empty sequence produces
        /// an empty root element, and a null item in the sequence throws.
        /// </summary>
        public static string GetXml(IEnumerable<FtpServerInf> serverInfs)
        {
            XElement xEle = new XElement("FtpServerInfList");

            foreach (FtpServerInf f in serverInfs)
            {
                xEle.Add(f.GetXElement());
            }
            

            return xEle.ToString();
        }


        /// <summary>
        /// Unlike ParsFromXml, this does not catch, so malformed XML or a missing required
        /// attribute throws to the caller. Only direct children named FtpServerInf are read. Each
        /// child starts from constructor defaults, so absent optional attributes keep those
        /// defaults.
        /// </summary>
        public static IEnumerable<FtpServerInf> ParsFromFtpServerInfListXml(string xml)
        {
            List<FtpServerInf> serverinflist = new List<FtpServerInf>(); 
            XElement xeRoot = XElement.Parse(xml);
           
            foreach (XElement xe in xeRoot.Elements("FtpServerInf"))
            {
                FtpServerInf sInf = new FtpServerInf();
                sInf.ParsFromXElement(xe);
               
                serverinflist.Add(sInf);
            }
            return serverinflist;
        }


    }

    /// <summary>
    /// Flat record of a device and its server endpoints; FtpServerInf's XML methods neither read
    /// nor write it.
    /// </summary>
    public class NetDevice
    {
        public int deviceContent { get; set; }

        public string deviceContentName { get; set; }

        public int deviceId { get; set; }

        public string deviceName { get; set; }

        public int devicePriority { get; set; }

        public int deviceType { get; set; }

        public string ftpHost { get; set; }

        public String ftpPWD { get; set; }

        public int ftpPort { get; set; }

        public String ftpRelativeURL { get; set; }

        public String ftpUser { get; set; }

        public String httpURL { get; set; }

        public int networkType { get; set; }

        public String networkTypeName { get; set; }

        public int serverId { get; set; }
    }

}
