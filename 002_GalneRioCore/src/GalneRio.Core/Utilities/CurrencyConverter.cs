/*
 * Converts between a numeric value and a currency string for Xamarin.Forms bindings, reading the
 * digits typed into the string back as cents.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace GalneRio.Utilities
{
    [ContentProperty("Source")]
    public class CurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value?.ToString())) return string.Empty;

            return decimal.Parse(value.ToString()).ToString("C");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every non-digit, including the minus sign and separators, is dropped and the rest is
            // read as cents: "$12.34" gives 1234, returned as 12.34; digits beyond long's range
            // give 0.
            var digits = Regex.Replace(value.ToString(), @"\D", string.Empty);

            if (digits.Length <= 0) return 0m;

            if (!long.TryParse(digits, out var cents)) return 0m;

            return cents <= 0 ? 0m : cents / 100m;
        }
    }
}
