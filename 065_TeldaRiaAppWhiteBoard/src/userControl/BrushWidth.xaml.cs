/*
 * Offers a row of radio buttons for picking a pen width, where each button's FontSize stands for
 * the width it selects. Once the control has loaded, the button whose FontSize equals PenSize
 * starts checked, and every button's Checked event is passed on through OnChecked. This code never
 * writes PenSize back, so listeners read the chosen button itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TeldaRia.App.WhiteBoard.userControl
{
    public partial class BrushWidth : UserControl
    {
        public BrushWidth()
        {
            InitializeComponent();
            // Deferred to Loaded so that a PenSize set on the element is already in place when the
            // starting button is picked.
            Loaded += BrushWidth_Loaded;
        }

        void BrushWidth_Loaded(object sender, RoutedEventArgs e)
        {
            BindEvent();
        }

        void BindEvent()
        {
            foreach (var item in mainPanel.Children)
            {
                var rb = item as RadioButton;

                // This is an exact double comparison: with the default PenSize of 2, only a button
                // whose FontSize is 2 starts checked, and if none matches, none is checked.
                if (rb.FontSize == PenSize)
                {
                    rb.IsChecked = true;
                }

                // Attached after IsChecked is set, so the starting selection does not raise
                // OnChecked.
                rb.Checked += Rbtn_Checked;
            }
        }

        public double PenSize
        {
            get { return (double)GetValue(PenSizeProperty); }
            set { SetValue(PenSizeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PenSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PenSizeProperty =
            DependencyProperty.Register("PenSize", typeof(double), typeof(BrushWidth), new PropertyMetadata(2D));



        public event Action<RadioButton> OnChecked;
        void Rbtn_Checked(object sender, RoutedEventArgs e)
        {
            if (OnChecked != null)
            {
                OnChecked(sender as RadioButton);
            }
        }
    }
}
