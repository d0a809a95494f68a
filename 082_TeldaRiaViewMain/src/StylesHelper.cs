/*
 * Builds one shared resource dictionary holding two MobileTeachingButton styles. They differ only
 * in background: transparent on the bar, pale blue in sub-menus. Size and border colour are the
 * same for both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeldaRia.Core.WpfControl;

namespace TeldaRia.View.Main
{
    /// <summary>
    /// The toolbar's styles: "mainMenuButton" for the buttons on the bar, "menuButton" for those of
    /// a sub-menu (a button is 60 wide and 78 high).
    /// </summary>
    public class StylesHelper
    {
        public static StylesHelper Instance { get; } = new StylesHelper();

        public ResourceDictionary WinResources { get; } = new ResourceDictionary();

        /// <summary>
        /// The constructor is private, so Instance is the only dictionary and the styles are added
        /// once.
        /// </summary>
        private StylesHelper()
        {
            WinResources.Add("mainMenuButton", MenuButtonStyle(Brushes.Transparent));
            WinResources.Add("menuButton", MenuButtonStyle(new SolidColorBrush(Color.FromRgb(0xe1, 0xf0, 0xff))));
        }

        private static Style MenuButtonStyle(Brush background)
        {
            var style = new Style(typeof(MobileTeachingButton));
            // The sizes are given as doubles because the properties are double-typed, and WPF
            // rejects an int value for such a setter.
            style.Setters.Add(new Setter(FrameworkElement.WidthProperty, 60.0));
            style.Setters.Add(new Setter(FrameworkElement.HeightProperty, 78.0));
            style.Setters.Add(new Setter(Control.BackgroundProperty, background));
            style.Setters.Add(new Setter(Control.BorderBrushProperty, new SolidColorBrush(Color.FromRgb(0x16, 0x1c, 0x2c))));
            return style;
        }
    }
}
