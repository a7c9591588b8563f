/*
 * Turns dates and amounts into display text for XAML bindings. Each static instance wraps one
 * private formatting function that Convert calls with the bound value, and converting back is not
 * supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace GalneRio.Core.Helper
{
    /// <summary>
    /// Formats dates and amounts for display ({x:Static Helper:DataStringConverter.X})
    /// </summary>
    public class DataStringConverter : IValueConverter
    {
        /// <summary>
        /// A date (DateTime or text) as MM/dd/yyyy
        /// </summary>
        public static readonly IValueConverter ToDateFormatString = new DataStringConverter(ToDateString);

        /// <summary>
        /// An amount (number or text) as currency, e.g. $1,234.50
        /// </summary>
        public static readonly IValueConverter ToTALDARENLoanAmountString = new DataStringConverter(ToAmountString);

        /// <summary>
        /// The formatting function of this instance; it only formats and never parses back.
        /// </summary>
        private readonly Func<object, string> format;

        private DataStringConverter(Func<object, string> format)
        {
            this.format = format;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return format(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string ToDateString(object value)
        {
            if (value is DateTime date)
                return date.ToString("MM/dd/yyyy");
            // Other values go through ToString and are parsed with the current culture; null or
            // unparsable input gives an empty string.
            if (value != null && DateTime.TryParse(value.ToString(), out date))
                return date.ToString("MM/dd/yyyy");
            return string.Empty;
        }

        private static string ToAmountString(object value)
        {
            if (value == null)
                return string.Empty;
            decimal amount;
            // "$1,234.5" is stripped to "1234.5" and shown as $1,234.50 in US format, whatever the
            // device culture.
            if (decimal.TryParse(value.ToString().Replace("$", "").Replace(",", ""), NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
                return string.Format(new CultureInfo("en-US"), "{0:C}", amount);
            // Text that still fails to parse is shown unchanged.
            return value.ToString();
        }
    }
}
