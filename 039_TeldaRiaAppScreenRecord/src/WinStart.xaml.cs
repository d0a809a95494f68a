/*
 * Window whose code-behind only loads its XAML layout, with no state or handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeldaRia.App.ScreenRecord
{
    /// <summary>
    /// WinStart.xaml 的交互逻辑
    /// </summary>
    public partial class WinStart : Window
    {
        public WinStart()
        {
            InitializeComponent();
        }
    }
}
