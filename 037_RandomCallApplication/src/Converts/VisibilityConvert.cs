/*
 * Maps a bound value to WPF Visibility: values whose text parses as a boolean true show the
 * element, and null or any other value collapses it. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RandomCall.Application.Converts
{
   public class VisibilityConvert:IValueConverter
   {
       public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
       {
           if (value == null)
           {
               return Visibility.Collapsed;
           }

           bool boolValue;
           // A failed parse leaves boolValue false, so text such as "yes" or "1" collapses the
           // element.
           bool.TryParse(value.ToString(),out boolValue) ;
           return boolValue ? Visibility.Visible : Visibility.Collapsed;
       }

       public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
       {
           throw new NotSupportedException();
       }
   }
}
