/*
 * Two WPF controls build rows of radio buttons, one row for pen colours and one for pen widths.
 * Each raises OnChecked with whichever button a user or code checks. Each keeps its choice in a
 * dependency property whose change callback checks the matching button. So SetColor and
 * SetBrushWidth select a button and, through that button's Checked event, also raise OnChecked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PictureView
{
    /// <summary>
    /// The pen colours as a row of radio buttons, each button's Background its colour; SetColor
    /// checks the one a remote chose.
    /// </summary>
    public class UcColorButton : UserControl
    {
        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal };

        public event Action<RadioButton> OnChecked;

        public UcColorButton()
        {
            foreach (var color in new[] { "#ED0A3F", "#000000", "#FFFFFF", "#FFD700", "#32CD32", "#1E90FF" })
            {
                // The button's Background is the colour it stands for, and Check later compares
                // its string form.
                var button = new RadioButton { Background = (Brush)new BrushConverter().ConvertFromString(color), Width = 28, Height = 28, Margin = new Thickness(3) };
                button.Checked += (s, e) => OnChecked?.Invoke(button);
                _panel.Children.Add(button);
            }
            Content = _panel;
        }

        public Brush CheckedColor
        {
            get { return (Brush)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the value changes, so the White default checks nothing at
        /// construction. Brush.ToString gives #AARRGGBB: a brush made from "#000000" prints
        /// "#FF000000", which matches the button built from the same string.
        /// </summary>
        public static readonly DependencyProperty CheckedColorProperty = DependencyProperty.Register("CheckedColor", typeof(Brush), typeof(UcColorButton),
            new PropertyMetadata(Brushes.White, (d, e) => ((UcColorButton)d).Check(e.NewValue.ToString())));

        public void SetColor(string htmlColor)
        {
            CheckedColor = (Brush)new BrushConverter().ConvertFromString(htmlColor);
        }

        private void Check(string color)
        {
            foreach (var button in _panel.Children.OfType<RadioButton>())
            {
                // The match is exact but ignores case, so a colour that is not in the row unchecks
                // every button.
                button.IsChecked = string.Equals(button.Background.ToString(), color, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>
    /// The pen widths as a row of radio buttons, each button's FontSize its width; SetBrushWidth
    /// checks the one a remote chose.
    /// </summary>
    public class BrushWidth : UserControl
    {
        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal };

        public event Action<RadioButton> OnChecked;

        public BrushWidth()
        {
            foreach (var size in new double[] { 2, 4, 6, 8 })
            {
                var button = new RadioButton { FontSize = size, Content = "●", Margin = new Thickness(3) };
                button.Checked += (s, e) => OnChecked?.Invoke(button);
                _panel.Children.Add(button);
            }
            Content = _panel;
        }

        public double PenSize
        {
            get { return (double)GetValue(PenSizeProperty); }
            set { SetValue(PenSizeProperty, value); }
        }

        /// <summary>
        /// The default of 2 matches the first button but checks nothing, because no callback runs
        /// until a value is set.
        /// </summary>
        public static readonly DependencyProperty PenSizeProperty = DependencyProperty.Register("PenSize", typeof(double), typeof(BrushWidth),
            new PropertyMetadata(2D, (d, e) => ((BrushWidth)d).Check((double)e.NewValue)));

        public void SetBrushWidth(double width)
        {
            PenSize = width;
        }

        private void Check(double size)
        {
            foreach (var button in _panel.Children.OfType<RadioButton>())
            {
                // FontSize is compared as an exact double: SetBrushWidth(6) checks the third
                // button, while 5 unchecks all four.
                button.IsChecked = button.FontSize == size;
            }
        }
    }
}
