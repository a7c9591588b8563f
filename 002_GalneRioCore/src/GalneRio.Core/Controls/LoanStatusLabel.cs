/*
 * Mirrors PaymentStatus into Text. On each change, the static handler casts the bindable to this
 * label and copies the new string, null included, into Text. Setting Text directly stays in place
 * until PaymentStatus changes again.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    /// <summary>
    /// Label that shows the payment status of a loan
    /// </summary>
    public class LoanStatusLabel : Label
    {
        public static readonly BindableProperty PaymentStatusProperty =
         BindableProperty.Create("PaymentStatus", typeof(string), typeof(LoanStatusLabel), null, BindingMode.OneWay, null, PaymentStatusChangedHandler);

        public string PaymentStatus
        {
            get { return (string)GetValue(PaymentStatusProperty); }
            set { SetValue(PaymentStatusProperty, value); }
        }

        private static void PaymentStatusChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            ((LoanStatusLabel)bindable).Text = (string)newValue;
        }
    }
}
