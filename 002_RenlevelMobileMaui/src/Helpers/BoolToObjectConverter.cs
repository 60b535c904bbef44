/*
 * Maps a bool to one of two configurable objects of type T for XAML bindings, and maps an object
 * back to true only when it equals TrueObject.
 */
using System;
using System.Globalization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

namespace Renlevel.Mobile.Maui.Helpers
{
    public class BoolToObjectConverter<T> : IValueConverter
    {
        /// <summary>
        /// Returned by Convert when the bound value is true.
        /// </summary>
        public T TrueObject { set; get; }

        public T FalseObject { set; get; }

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed bool; any other value type throws
            // InvalidCastException.
            return (bool)value ? TrueObject : FalseObject;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            T valueAsT = (T)value;
            // Uses T's Equals, so any value not equal to TrueObject gives false, including
            // FalseObject.
            return valueAsT.Equals(TrueObject);
        }
    }

}
