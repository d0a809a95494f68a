/*
 * A toggle button whose content is a 32×32 image above a centred caption. Checking or unchecking
 * it, or setting any of its two texts or two images, refreshes both from the checked or the normal
 * pair.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TeldaRia.Core.WpfControl
{
    /// <summary>
    /// A toolbar button: a toggle that shows its image and text, the selected ones while checked.
    /// </summary>
    public class MobileTeachingButton : ToggleButton
    {
        private readonly Image _image = new Image { Width = 32, Height = 32 };
        private readonly TextBlock _text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
        private string _menuText, _menuCheckedText;
        private ImageSource _normalImage, _selectedImage;

        public MobileTeachingButton()
        {
            // The image and text blocks are built once; afterwards only their Source and Text
            // change.
            Content = new StackPanel { Children = { _image, _text } };
            Checked += (s, e) => Refresh();
            Unchecked += (s, e) => Refresh();
        }

        /// <summary>
        /// IsMainMenu and HasSubMenu are plain flags that nothing in this class reads.
        /// </summary>
        public bool IsMainMenu { get; set; }

        public bool HasSubMenu { get; set; }

        public string MenuText { get { return _menuText; } set { _menuText = value; Refresh(); } }

        public string MenuCheckedText { get { return _menuCheckedText; } set { _menuCheckedText = value; Refresh(); } }

        public ImageSource NormalImage { get { return _normalImage; } set { _normalImage = value; Refresh(); } }

        public ImageSource SelectedImage { get { return _selectedImage; } set { _selectedImage = value; Refresh(); } }

        private void Refresh()
        {
            // IsChecked is a nullable bool, so the indeterminate state (null) shows the normal
            // image and text, as unchecked does.
            bool isChecked = IsChecked == true;
            _image.Source = isChecked ? SelectedImage : NormalImage;
            _text.Text = isChecked ? MenuCheckedText : MenuText;
        }
    }
}
