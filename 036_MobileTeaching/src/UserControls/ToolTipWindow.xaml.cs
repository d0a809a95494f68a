/*
 * Confirmation window whose two buttons store Yes or Cancel in MessageBoxResult and then close it.
 * If it is closed any other way, the property keeps its default, None.
 */
using System.Windows;
using System.Windows.Input;

using TeldaRia.Core.Common;

namespace MobileTeaching.UserControls
{
    /// <summary>
    /// ToolTipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ToolTipWindow : Window
    {
        public MessageBoxResult MessageBoxResult { get; private set; }

        public ToolTipWindow()
        {
            InitializeComponent();
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Yes; 
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }

        private void OnMouseLeftBtnDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so this handler lets the window be dragged
            // by that press.
            DragMove();
        }
    }
}
