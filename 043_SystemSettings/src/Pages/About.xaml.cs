/*
 * Shows the About page. It builds an AboutModel from the about config file, with a built-in
 * default for every entry, and binds it to the content grid. The grid's horizontal alignment also
 * comes from that config.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using IOPath = System.IO.Path;
using Path = System.Windows.Shapes.Path;
using SystemSettings.ViewModel;
using static SystemSettings.Common.Log;
using SystemSettings.Common;
using SystemSettings.Models;

namespace SystemSettings.Pages
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : Page
    {
        #region 私有属性

        private AboutVM aboutVM;
        private AboutModel aboutData;
        #endregion

        #region 构造方法
        public About()
        {
            InitializeComponent();
            // The view model must exist before BindData, which reads every text through it.
            aboutVM = new AboutVM();
            //绑定Model到界面
            this.BindData();
        }
        #endregion


        #region 公共方法
        /// <summary>
        /// 绑定Model到界面
        /// </summary>
        public void BindData()
        {


            aboutData = new AboutModel();
            // Version comes from the shared AppModel rather than from the config file.
            aboutData.Version = "版本：" + AppModel.Version;
            aboutData.Company = aboutVM.GetConfigNodeValue("company", "明博教育科技股份有限公司");
            aboutData.CopyrightZh = aboutVM.GetConfigNodeValue("copyrightZh", "明博教育科技股份有限公司版权所有");
            aboutData.CopyrightEn = aboutVM.GetConfigNodeValue("copyrightEn", "Copyright 2017-2020\u00A0ValteTro\u00A0Team.");
            aboutData.Product = aboutVM.GetConfigNodeValue("product", "优课智慧课堂授课系统");
            // Website and phone labels are prefixed in code, so the config holds only the bare
            // values.
            aboutData.OfficialWebsite = "官方地址：" + aboutVM.GetConfigNodeValue("officialWebsite", "www.valtetro.example");
            aboutData.ServiceTel = "客服电话：" + aboutVM.GetConfigNodeValue("serviceTel", "400-000-0000");

            this.gidContent.DataContext = this.aboutData;
            // The view model returns 0, 1 or 2, which match Left, Center and Right in WPF's
            // HorizontalAlignment enum, so the integer casts straight across.
            this.gidContent.HorizontalAlignment = (HorizontalAlignment)aboutVM.HorizontalAlignment;
        }
        #endregion

    }
}
