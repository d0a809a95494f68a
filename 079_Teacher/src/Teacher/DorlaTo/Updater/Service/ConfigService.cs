/*
 * Reads the settings the update check needs, once, when an instance is built. The version comes
 * from update.xml; product type, branch type and host come from the appSettings of a config file.
 * Each loader catches and logs its own exceptions, so a missing or malformed file leaves its
 * fields empty. All four values stay settable afterwards.
 */
using System;
using System.IO;
using System.Xml.Linq;
using log4net;
using System.Linq;

namespace Teacher.DorlaTo.Updater.Service
{
    /// <summary>
    /// 配置服务。
    /// 1、读取系统配置 确认产品类型、版本类型号、版本号
    /// 2、读取config内配置
    ///
    /// </summary>
    public class ConfigService
    {
        private string _version = string.Empty;
        private string _projectType = string.Empty;
        private string _productType = string.Empty;
        private string _url = string.Empty;

        private static ConfigService _instance=null;

        public ConfigService()
        {
            LoadConfig();
        }

        /// <summary>
        /// 加载应用程序配置和程序信息
        /// </summary>
        private void LoadConfig()
        {
            LoadVersion();//加载Version.xml 文件里面的版本信息

            LoadAppConfig();//加载APP.CONFIG 文件有关产品类型
        }

        /// <summary>
        /// 加载Version.xml 文件里面的版本信息
        /// </summary>
        private void LoadVersion()
        {

            try
            {
                // The relative path is resolved against the current working directory, not the
                // application's base directory.
                XElement app = XElement.Load("../../bin/updateconfig/update.xml");//获取数据

                XElement versionNode = app.Element("version");//获取Version节点数据

                _version = versionNode.Value;//获取Version值

            }
            catch (Exception ex)
            {
                Console.Write(ex);
                LogManager.GetLogger("ConfigService-LoadVersion:").Error(ex);
                _version = "";
            }
        }


        /// <summary>
        /// 加载APP.CONFIG 文件有关产品类型
        /// </summary>
        private void LoadAppConfig()
        {
            //dorlato.app.config
            try
            {
                // For example, a base directory of "D:\App\bin\Tools\Update\" loses "\bin" and
                // then "\Tools\Update", giving "D:\App\Config\dorlato.app.config".
                XElement xappconfig = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(Path.DirectorySeparatorChar + "bin", "").Replace(Path.Combine(Path.DirectorySeparatorChar + "Tools", "Update"), ""), "Config", "dorlato.app.config"));
                XElement appconfig = xappconfig.Element("appSettings");//获取数据
                var settings = appconfig.Elements();
                // First throws when no setting has the key, and an element without a key attribute
                // throws as well. Because all three lookups run before any field is assigned, any
                // such failure leaves all three values empty.
                XElement product = settings.Where(i => i.Attribute("key").Value== "productType").First();
                XElement branck = settings.Where(i => i.Attribute("key").Value == "branchType").First();
                XElement appurl = settings.Where(i => i.Attribute("key").Value == "host").First();

                this._productType = product.Attribute("value").Value; //企业编号 产品类型号

                this._projectType = branck.Attribute("value").Value;

                _url = appurl.Attribute("value").Value;
            }
            catch (Exception ex)
            {
                LogManager.GetLogger("ConfigService-LoadAppConfig").Error(ex);
            }
            

        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string ProjectType
        {
            get { return _projectType; }
            set { _projectType = value; }
        }

        public string ProductType
        {
            get { return _productType; }
            set { _productType = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// The first read builds the instance and so triggers both file loads. The constructor is
        /// public, so any further instance reloads the files on its own.
        /// </summary>
        public static ConfigService Instance
        {
            get
            {
                if (_instance==null)
                    _instance=new ConfigService();

                return _instance;
            }
        }



    }
}
