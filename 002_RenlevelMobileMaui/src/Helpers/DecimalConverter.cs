/*
 * Converts between a stored amount and an en-US money string whose last two digits are always
 * cents, whatever separators the input carried; ConvertBack strips grouping commas and parses the
 * text back to a decimal.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace Renlevel.Mobile.Maui.Helpers
{
    public class DecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "0.00";
            }

            // Dropping both separators and padding to at least three digits turns 5 into "005" and
            // "12.34" into "1234".
            var decimalValue = value.ToString()
                .Replace(",", "")
                .Replace(".", "")
                .PadLeft(3, '0');

            var format = decimalValue.Length > 3 ? "{0:0,0.00}" : "{0:0.00}";

            var us = new CultureInfo("en-US");
            // The point goes before the last two digits, so "123456" becomes 1234.56 and, being
            // longer than three digits, prints with grouping as 1,234.56.
            return string.Format(us, format, decimal.Parse(decimalValue.Insert(decimalValue.Length - 2, "."), us.NumberFormat));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var svalue = (value as string);
            if (string.IsNullOrEmpty(svalue))
            {
                svalue = "0";
            }

            var us = new CultureInfo("en-US");

            svalue = svalue.Replace(",", "");

            decimal result;

            // Only a decimal point is allowed in the text, so a sign or any other character makes
            // parsing fail and 0 is returned.
            if (decimal.TryParse(svalue, NumberStyles.AllowDecimalPoint, us.NumberFormat, out result))
            {
                return result;
            }
            else
            {
                return 0;
            }
        }
    }
}
