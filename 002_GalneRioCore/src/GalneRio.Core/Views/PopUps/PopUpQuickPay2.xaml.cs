/*
 * A popup page that lists quick-pay items and hands the supplied QuickPayDTO to a
 * QuickPayViewModel2 built over a new PaymentServices. The constructor only stores the DTO. On
 * appearing, the page marks the view model visible, sizes the list from the DTO's item count and
 * queues the view model's LoadData on the main thread. Selecting a row clears the selection and
 * rebinds the list to the view model's items. Toggling the switch flips the view model's flag, and
 * closing pops the page off the popup stack.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    /// <summary>
    /// Display a pop up animation to select amount and method of payment
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpQuickPay2 : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Data Members
        private QuickPayDTO QuickPayDTO;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="PopUpQuickPay2" /> class.
        /// </summary>
        public PopUpQuickPay2(QuickPayDTO quickPayDTO)
        {
            InitializeComponent();
            // The DTO is only kept here; it reaches the view model when the page appears.
            QuickPayDTO = quickPayDTO;
            // Close Popup when background is click (Android Only)
            CloseWhenBackgroundIsClicked = false;
            IPaymentServices paymentServices = new PaymentServices();
            // Every handler below casts BindingContext back to QuickPayViewModel2, so another type
            // here would leave vm null there.
            BindingContext = new QuickPayViewModel2(paymentServices);
        }

        /// <summary>
        /// Method to execute when all the data has loaded in the current page
        /// </summary>
        private async void DoneLoadingData()
        {
            try
            {
                QuickPayViewModel2 vm = (BindingContext as QuickPayViewModel2);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Format ListView size based on # of rows
                    lvwQuickPay.HeightRequest = (lvwQuickPay.RowHeight * ((vm.ListOfItems.Count) + .1));
                });
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("Exception DoneLoadingData()", Core.Enumerator.LogLevel.Critical, $"Message: {ex.Message} ;InnerException: {ex.InnerException}; StackTrace: {ex.StackTrace}");
            }
        }

        protected override async void OnAppearing()
        {
            QuickPayViewModel2 vm = (BindingContext as QuickPayViewModel2);

            // Awaiting first means base.OnAppearing runs after the list is sized and the load is
            // queued.
            await OnAppearingAsync();

            base.OnAppearing();
        }

        protected async System.Threading.Tasks.Task OnAppearingAsync()
        {
            QuickPayViewModel2 vm = (BindingContext as QuickPayViewModel2);
            vm.IsVisible = true;

            if (QuickPayDTO != null && QuickPayDTO.QuickPayItems != null)
            {
                // Height is RowHeight times count plus a tenth of a row; for example, RowHeight 50
                // with 3 items gives 50 × 3.1 = 155.
                lvwQuickPay.HeightRequest = (lvwQuickPay.RowHeight * ((QuickPayDTO.QuickPayItems.Count) + .1));
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                // The load is queued rather than awaited, so OnAppearingAsync returns before the
                // data arrives.
                await vm.LoadData(QuickPayDTO);
            });
        }

        /// <summary>
        /// Method triggered to close this page (Pop-up)
        /// </summary>
        public void Close_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Removes the top popup from the popup stack with animation.
                PopupNavigation.Instance.PopAsync(true);
            });
        }

        private void qpListViewSelected(object sender, SelectedItemChangedEventArgs e)
        {
            QuickPayViewModel2 vm = (BindingContext as QuickPayViewModel2);

            var listview = (ListView)sender;

            if (listview.SelectedItem == null)
                return;

            // Clearing the selection raises this event again with a null item, which the check
            // above returns on, so the same row can be tapped again.
            listview.SelectedItem = null;

            // Nulling ItemsSource first makes the ListView rebuild its rows even when ListOfItems
            // is the same collection.
            lvwQuickPay.ItemsSource = null;
            lvwQuickPay.ItemsSource = vm.ListOfItems;
        }

        private void QuickPayOnToggled(object sender, ToggledEventArgs e)
        {
            QuickPayViewModel2 vm = (BindingContext as QuickPayViewModel2);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The flag is inverted on the main thread rather than set from e.Value.
                vm.SwtQPToggled = !vm.SwtQPToggled;
            });

        }

    }
}
