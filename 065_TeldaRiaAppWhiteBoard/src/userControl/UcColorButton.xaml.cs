/*
 * Presents colour choices as radio buttons, each identified by its Background brush. Once the
 * control has loaded, the button whose Background renders to the same string as CheckedColor
 * starts checked. Every button's Checked event is then passed on through OnChecked, with the
 * button as the argument.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeldaRia.App.WhiteBoard.userControl
{
    public partial class UcColorButton : UserControl
    {
        public event Action<RadioButton> OnChecked;

        public UcColorButton()
        {
            InitializeComponent();
            Loaded += UcColorButton_Loaded;
        }

        void UcColorButton_Loaded(object sender, RoutedEventArgs e)
        {
            BindEvent();
        }

        void BindEvent()
        {
            foreach (var item in mainPanel.Children)
            {
                var rb = item as RadioButton;

                // Brushes are compared by their string form rather than by reference, so two
                // separate solid brushes of the same colour match. With the default Brushes.White,
                // only a white button starts checked.
                if (this.CheckedColor.ToString() == rb.Background.ToString())
                {
                    rb.IsChecked = true;
                }

                // Attached after IsChecked is set, so the starting selection does not raise
                // OnChecked.
                rb.Checked += Rbtn_Checked;
            }
        }

        public Brush CheckedColor
        {
            get { return (Brush)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }
        // Using a DependencyProperty as the backing store for CheckedColor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CheckedColorProperty =
            DependencyProperty.Register("CheckedColor", typeof(Brush), typeof(UcColorButton), new PropertyMetadata(Brushes.White));



        /// <summary>
        /// Listeners receive the checked button and read its Background to get the chosen colour.
        /// </summary>
        void Rbtn_Checked(object sender, RoutedEventArgs e)
        {
            if (OnChecked != null)
            {
                OnChecked(sender as RadioButton);
            }
        }
    }
}
