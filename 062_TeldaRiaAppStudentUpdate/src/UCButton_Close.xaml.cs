/*
 * Close-button user control whose code only loads its XAML; host windows handle its MouseDown.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeldaRia.App.StudentUpdate
{
    /// <summary>
    /// UCButton_Close.xaml 的交互逻辑
    /// </summary>
    public partial class UCButton_Close : UserControl
    {
        public UCButton_Close()
        {
            InitializeComponent();
        }
    }
}
