/*
 * Code-behind for a page that, each time it appears, marks payment history in UIHelper's page
 * state, then on the main thread has the bound PaymentHistoryViewModel load history and shows it
 * in PaymentHistoryList.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;

namespace GalneRio.Core.Views
{
    /// <summary>
    /// This is the code behind for the PayHistoryPage
    /// </summary>

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayHistoryPage : ContentPage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PayHistoryPage(string LoanNumber)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// On Appearing
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // NavigatePage is set at once, but CurrentPage is set only after the queued load
            // finishes.
            UIHelper.NavigatePage = UIHelper.PageType.PaymentHistory;

            Device.BeginInvokeOnMainThread(async () =>
            {
                PaymentHistoryViewModel vm = BindingContext as PaymentHistoryViewModel;

                UIHelper.UpdateBackgroundColor();
                await vm.LoadHistoryData();

                // When loading yields no data, ItemsSource keeps whatever it held before.
                if (vm.PaymentHistoryData != null)
                {
                    PaymentHistoryList.ItemsSource = vm.PaymentHistoryData;
                }

                UIHelper.UpdateOpacity();
                UIHelper.CurrentPage = UIHelper.PageType.PaymentHistory;

            });
        }
    }
}
