/*
 * Turns a byte array into an ImageSource and returns null for null; ConvertBack always yields an
 * empty array.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Maui.Controls;

namespace Renlevel.Mobile.Maui.Helpers
{
    public class StreamToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource imageSource = null;
            if (value != null)
            {
                // The factory builds a new stream on each call, and the cast runs only then, when
                // the image loads.
                imageSource = ImageSource.FromStream(() => new MemoryStream((byte[])value));
            }
            return imageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new byte[] { };
        }
    }
}
