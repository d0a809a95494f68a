/*
 * Shows a bound value as Visible when its text parses as true and as Collapsed otherwise;
 * converting back throws, so it suits one-way bindings only.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace TeldaRia.App.RandomCall.Converts
{
    public class VisibilityConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            if (value == null) { return Visibility.Collapsed; }
            bool v;
            // When parsing fails, v stays false, so text such as "yes" or "1" gives Collapsed. A
            // bool true becomes "True", which parses.
            bool.TryParse(value.ToString(), out v);
            return v ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
