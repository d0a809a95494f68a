/*
 * Two one-way binding converters. One turns a progress string into a finished flag. The other maps
 * booleans or text to Visibility, using Hidden so that hidden elements keep their layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TeldaRia.App.StudentUpdate.Converter
{
    public class DownloadConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the exact text "100%" or a null value yields true; "42%" or "100 %" yields
            // false.
            if (value != null && value.ToString() != "100%")
            {
                return false;
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isVisible = false;
            if (parameter == null)
            {
                // Without a parameter, "True" shows the element, and "False" or any non-boolean
                // text hides it.
                if (value != null && bool.TryParse(value.ToString(), out isVisible))
                {
                    return isVisible ? Visibility.Visible : Visibility.Hidden;
                }
            }
            else
            {
                // Parameter "0" inverts a boolean; a non-boolean value with "0" drops through to
                // the next test.
                if (parameter.ToString() == "0" && value != null && bool.TryParse(value.ToString(), out isVisible)) ///一般反转
                {
                    return isVisible ? Visibility.Hidden : Visibility.Visible;
                }
                else if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
