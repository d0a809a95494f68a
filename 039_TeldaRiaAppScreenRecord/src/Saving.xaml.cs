/*
 * Window whose code only loads its XAML layout. The constructor sets no state, handlers or data
 * context.
 */
using System.Windows;
using System.Windows.Controls;
using TeldaRia.App.ScreenRecord.Model;
using TeldaRia.App.ScreenRecord.ViewModel;

namespace TeldaRia.App.ScreenRecord
{
    /// <summary>
    /// Saving.xaml 的交互逻辑
    /// </summary>
    public partial class Saving : Window
    {
        public Saving()
        {
            InitializeComponent();
        }
    }
}
