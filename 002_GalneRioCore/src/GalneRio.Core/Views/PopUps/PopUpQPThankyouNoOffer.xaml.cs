/*
 * Shows a popup whose binding context is a new view model that loads the quick-pay result and
 * local loan offer data, with a loading indicator shown during the load; the close button pops it.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using GalneRio.Core.Models;

namespace GalneRio.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpQPThankyouNoOffer : PopupPage {
        public PopUpQPThankyouNoOffer(Result quickPayResult, LoanOfferDetailLD loanOfferDetailLOCAL) {
            InitializeComponent();
            // Background taps don't dismiss the popup, so Close_Clicked is the only exit shown.
            CloseWhenBackgroundIsClicked = false;
            BindingContext = new PopUpQPThankYouViewModel();

            var vm = (BindingContext as PopUpQPThankYouViewModel);
            // The load is queued rather than awaited, so the constructor returns before the data
            // arrives.
            Device.BeginInvokeOnMainThread(async () => {
                ActLoading.IsVisible = true;
                await vm.LoadData(quickPayResult, loanOfferDetailLOCAL);
                ActLoading.IsVisible = false;
            });
        }

        public void Close_Clicked(object sender, EventArgs e) {
            // The pop is not awaited.
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
