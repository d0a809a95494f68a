using System;
using System.Windows.Controls;
using System.Windows;

namespace TeldaRia.View.Login
{
    /// <summary>
    /// WpfStyles.xaml 的交互逻辑
    /// </summary>
    public partial class WpfStyles : UserControl
    {
        public WpfStyles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取样式资源
        /// </summary>
        /// <param name="styleName">样式名称</param>
        public ResourceDictionary GetResource(string styleName)
        {
            // Loads styles/{styleName}.xaml from TeldaRia.Core.Styles, e.g. "Button" gives
            // .../styles/Button.xaml; each call builds a new dictionary.
            return new ResourceDictionary
            {
                Source = new Uri(@"pack://application:,,,/TeldaRia.Core.Styles;component/styles/" + styleName + ".xaml", UriKind.RelativeOrAbsolute)
            };
        }
    }
}
