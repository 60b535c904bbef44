/*
 * Inverts a bound bool in both directions, so ConvertBack undoes Convert; targetType, parameter
 * and culture are ignored.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace Renlevel.Mobile.Maui.Helpers
{
    public class NegateBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value makes this unboxing cast throw.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
