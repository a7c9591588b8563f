using System;
using System.Globalization;
using Xamarin.Forms;

namespace GalneRio.Core.Helper
{
    /// <summary>
    /// Converters on the payment status of a loan ({x:Static Helper:LoanStatusConverter.X})
    /// </summary>
    public class LoanStatusConverter : IValueConverter
    {
        /// <summary>
        /// true when the loan has a payment status (it is not null or empty)
        /// </summary>
        public static readonly IValueConverter TALDARENLoanOverNullConv = new LoanStatusConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && !string.IsNullOrEmpty(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
