/*
 * Loan detail page with its navigation bar hidden. Each time it appears, it queues a call on the
 * main thread to LoadData on its LoanViewModel, so OnAppearing returns without waiting.
 * BindingContext must already be a LoanViewModel when the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.ViewModels;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanDetail : ContentPage
    {
        public LoanDetail()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoanViewModel vm = BindingContext as LoanViewModel;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await vm.LoadData();
            });
        }
    }
}
