using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.XmlHelper;

namespace TeldaRia.App.SystemSettings
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var version = XMlHelperForVType.Instance.Version;

            // Binding reads an anonymous type's properties by reflection, so the XAML must use
            // these exact property names. Version, Website and ServiceTel get a fixed label
            // prefix; the others are the raw setting.
            var model = new
            {
                Version = "版本：" + version,
                Company = GetConfig("company", "明博教育科技股份有限公司"),
                CopyrightZh = GetConfig("copyrightZh", "明博教育科技股份有限公司版权所有"),
                CopyrightEn = GetConfig("copyrightEn", "Copyright 2017-2020\u00A0ValteTro\u00A0Team."),
                Product = GetConfig("product", "优课互联课堂教学系统"),
                Website = "官方地址：" + GetConfig("officialWebsite", "www.valtetro.example"),
                ServiceTel = "客服电话：" + GetConfig("serviceTel", "400-000-0000")
            };

            gidContent.DataContext = model;
        }

        /// <summary>
        /// Delegates to the shared ConfigAppSettingsHelper instance and passes defaultValue along
        /// as the fallback for nodeName.
        /// </summary>
        public string GetConfig(string nodeName, string defaultValue)
        {
            return ConfigAppSettingsHelper.GetInstance().GetStringValue(nodeName, defaultValue);
        }


        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException when the left button is not pressed, so
            // mouse-downs from other buttons are swallowed here.
            try
            {
                DragMove();
            }
            catch
            { }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
