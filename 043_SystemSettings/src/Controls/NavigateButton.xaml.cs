using System.Windows.Controls;

namespace SystemSettings.Controls
{
    /// <summary>
    /// A navigation menu entry: the button, its selection mark and the page it opens.
    /// </summary>
    public partial class NavigateButton : UserControl
    {
        public NavigateButton()
        {
            InitializeComponent();
        }
    }
}
