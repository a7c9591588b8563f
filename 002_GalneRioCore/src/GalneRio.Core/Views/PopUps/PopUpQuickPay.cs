/*
 * Popup page that creates its own payment service and view model, reloads the view model's data
 * each time it appears, and closes through the Close button handler.
 */
using System;
using GalneRio.Core.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.Services;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpQuickPay : PopupPage
    {
        public PopUpQuickPay()
        {
            InitializeComponent();
            // Taps outside the popup do not dismiss it.
            CloseWhenBackgroundIsClicked = false;
            IPaymentServices _paymentServices = new PaymentServices();
            BindingContext = new QuickPayViewModel(_paymentServices);
        }

        protected override void OnAppearing()
        {
            QuickPayViewModel vm = BindingContext as QuickPayViewModel;
            // Loading is queued on the main thread and not awaited, so base.OnAppearing runs
            // before LoadData finishes.
            Device.BeginInvokeOnMainThread(async () => await vm.LoadData());

            base.OnAppearing();
        }
        public void Close_Clicked(System.Object sender, System.EventArgs e)
        {
            // Pops the topmost popup with animation.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }       
    }
}
