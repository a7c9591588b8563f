/*
 * Shows a quick-pay help popup with an animated swipe hint and one button whose label and action
 * depend on the constructor flag. Either button dismisses the popup. When the flag is set, the
 * payment button also closes the side menu, loads the loan number and then opens the one-time
 * payment page.
 */
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpQuickPayHelp : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Set once in the constructor; it controls both the button text and whether
        /// Payment_Clicked navigates.
        /// </summary>
        bool ContinueToPayment;
        public PopUpQuickPayHelp(bool continueToPayment)
        {
            ContinueToPayment = continueToPayment;
            InitializeComponent();
            // Background taps are ignored, so only the buttons dismiss the popup.
            CloseWhenBackgroundIsClicked = false;
            IPaymentServices paymentService = new PaymentServices();
            BindingContext = new QuickPayViewModel(paymentService);
            if(ContinueToPayment)
            {
                btnContinue.Text = "CONTINUE TO PAYMENT";
            }
            else
            {
                btnContinue.Text = "OK";
            }

            // After one second the image slides 120 units right over 400 ms and then returns.
            Device.BeginInvokeOnMainThread(async () => {
                await Task.Delay(1000);
                await ImgSwipe.TranslateTo(120, 0, 400, Easing.CubicInOut);
                await ImgSwipe.TranslateTo(0, 0, 400);
            });

        }

        public void Close_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
        public void Payment_Clicked(object sender, EventArgs e)
        {
            // The popup removal is not awaited.
            PopupNavigation.Instance.PopAsync(true);
            if(ContinueToPayment)
            {
                Device.BeginInvokeOnMainThread(async () => {
                    App.basePage.IsPresented = false;
                    // The loan number is awaited before the payment page is pushed.
                    await UserUtil.GetLoanNumber();
                    await App.Navigation.PushAsync(new PayOneTimePage(), false);
                });
            }
        }
    }
}
