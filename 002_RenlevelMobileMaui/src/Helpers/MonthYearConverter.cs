/*
 * Formats a value's string for display by keeping its first six characters and putting a slash
 * after the second, and undoes that on the way back.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace Renlevel.Mobile.Maui.Helpers
{
    public class MonthYearConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var ret = string.Empty;
            if (value != null)
            {
                var val = value.ToString()
                        .Length >= 6 ? value.ToString()
                        .Substring(0, 6) : value.ToString();
                ret = val.Length >= 2 ? val.Insert(2, "/") : val;
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Removes slashes and underscores, so "12/34__" comes back as "1234".
            return value.ToString().Replace("/", string.Empty).Replace("_", string.Empty);
        }
    }
}
